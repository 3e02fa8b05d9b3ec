/*
 * Moves a pickable object between its resting pose and a point in front of the player. Hold and
 * Focus tween a hidden helper transform toward a spot along HoldableTarget's forward axis. While
 * Held, FixedUpdate places the rigidbody at the helper's position minus the input zoom, pushed
 * back if the collider comes too close to the camera, and rotated by the input control rotation
 * plus a punch wobble. LetGo tweens the helper back to the original pose, FixedUpdate copies it
 * while ReturningToPosition, and OnLetGoTweenComplete snaps to the rest pose and returns to Idle.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using Assets.Scripts.Services;
using Assets.Scripts.Input;
using DarkTonic.MasterAudio;

public class FloatingHoldable : MonoBehaviour
{
	/// <summary>
	/// Reference frame for holding: its forward axis gives the focus direction and the push-back
	/// axis, and Initialize fills it from the player controller if unset.
	/// </summary>
	public HoldableTarget HoldableTarget;
    /// <summary>
    /// Multiplied on after the face rotation in Focus, so it turns the object in its own frame.
    /// </summary>
    public Quaternion BaseRotation = Quaternion.identity;
    public float FocusDistance = 0.63f;
    /// <summary>
    /// Depth along HoldableTarget's forward axis below which a held object is pushed back, when the
    /// input manager allows it.
    /// </summary>
    protected float MinimumDistance = 0.4f;
    protected float currentPushbackAmount;
	[Tooltip("Used when focusing and defocusing a module, etc. rather than picking up and putting down an object.")]
	public float FocusTime = 0.2f;
	[Tooltip("Used when picking up an object rather than focusing on a module, etc.")]
	public float PickupTime = 0.3f;
	[Tooltip("Used when putting down an object rather than defocusing on a module, etc.")]
	public float ReturnToPositionTime = 0.3f;
	protected HoldStateEnum pausedHoldState = HoldStateEnum.Idle;
	[NonSerialized]
	public float punchAmount = 0f;
	protected Vector3 punchAxis;
	protected Transform tempTweenTransform;
	public FaceEnum ActiveFace = FaceEnum.Front;
	[Tooltip("If only one face is provided it will be ignored. Set this array only if there is more than one face. Only one FaceSelectable should be provided for each face.")]
	public FaceSelectable[] Faces;
	protected Vector3 origPosition;
	protected Quaternion origRotation;
	protected Vector3 targetRestPosition;
	protected Quaternion targetRestRotation;
	public bool RestrictRotation = true;

	[FormerlySerializedAs("MainCollider")]
	public BoxCollider DistanceCollider;
	/// <summary>
	/// Corner offsets computed on first use and reused on later calls.
	/// </summary>
	protected Vector3[] distanceColliderCorners;

	public Action OnLetGo;
	public Action OnLetGoComplete;
	protected float currentOffset = 0f;
	protected bool isTweening = false;
	protected LTDescr punchTween;
	protected Rigidbody cachedRigidbody;

	public static log4net.ILog logger = log4net.LogManager.GetLogger("Input");

	public Vector3 OrigPosition
	{
		get { return origPosition; }
		set { origPosition = value; }
	}

	public Quaternion OrigRotation
	{
		get { return origRotation; }
		set { origRotation = value; }
	}

	public HoldStateEnum HoldState
	{
		get;
		protected set;
	}

	protected void Awake()
	{
		cachedRigidbody = GetComponent<Rigidbody>();
		Initialize();
	}

	public void Initialize()
	{
		HoldState = HoldStateEnum.Idle;
		origPosition = transform.position;
		origRotation = transform.rotation;

		// Without a SceneManager, HoldableTarget must be assigned before Focus or Hold, since both
		// read its transform.
		if (HoldableTarget == null && SceneManager.Instance != null)
			HoldableTarget = SceneManager.Instance.PlayerController.FloatingHoldableTargetTransform;

		// Hidden helper transform that tweens drive; FixedUpdate copies its pose to the rigidbody.
		// Made once; a later Initialize keeps it.
		if (tempTweenTransform == null)
		{
			var tempGo = new GameObject("tempTweenHolder");
			tempGo.hideFlags = HideFlags.HideInHierarchy;
			tempTweenTransform = tempGo.transform;
		}
	}

	protected void OnDestroy()
	{
		if (tempTweenTransform != null)
			Destroy(tempTweenTransform.gameObject);
	}

	protected void FixedUpdate()
	{
		switch (HoldState)
		{
			case HoldStateEnum.Held:
				// Start from the helper's tweened position, moved back along HoldableTarget's
				// forward axis by the input zoom amount.
				Vector3 newPosition = tempTweenTransform.position - HoldableTarget.transform.forward * KTInputManager.Instance.GetZoom();
				Quaternion newRotation;

                var distanceFromCamera = GetDistanceFromCamera();

                // should we let the holdables go in front of the camera before pushing them back
                if (distanceFromCamera < MinimumDistance && KTInputManager.Instance.ShouldPushFloatingHoldablesBackFromCamera())
                {
                    // The factor fixedDeltaTime * 20 (0.4 at a 0.02s step) eases toward the
                    // shortfall, e.g. a depth of 0.3 aims the push-back at 0.1.
                    currentPushbackAmount = Mathf.Lerp(currentPushbackAmount, MinimumDistance - distanceFromCamera, Time.fixedDeltaTime * 20f);
                }
                else
                {
                    currentPushbackAmount = Mathf.Lerp(currentPushbackAmount, 0, Time.fixedDeltaTime * 20f);
                }
				
                newPosition += HoldableTarget.transform.forward * currentPushbackAmount;
				// The punch wobble is applied on top of the input controller's rotation, not on
				// top of the focus rotation.
				newRotation = Quaternion.AngleAxis(punchAmount, punchAxis) * KTInputManager.Instance.GetControlRotation();
				
				if (cachedRigidbody.position != newPosition)
					cachedRigidbody.position = newPosition;

				if (cachedRigidbody.rotation != newRotation)
					cachedRigidbody.rotation = newRotation;
				break;

			case HoldStateEnum.ReturningToPosition:
				// While returning, the rigidbody copies the helper that LetGo tweens; in the Idle
				// state the rigidbody is not touched.
				cachedRigidbody.position = tempTweenTransform.position;
				cachedRigidbody.rotation = tempTweenTransform.rotation;
				break;
		}
	}

  public void Defocus(bool rotateBaseObject, bool rotateControls)
  {
	  Focus(transform, FocusDistance, rotateBaseObject, rotateControls, FocusTime);
  }

  public void Focus(Transform t, float focusDistance, bool rotateControls)
  {
	  Focus(t, focusDistance, true, rotateControls, FocusTime);
  }

  public void Focus(Transform t, float focusDistance, bool rotateBaseObject, bool rotateControls, float time)
  {
		logger.DebugFormat("Focus on {0}, distance {1}, forceRotation {2}, time {3}", t.name, focusDistance, rotateControls, time);

		Quaternion newLocalRotation = Quaternion.identity;
		// Front uses HoldableTarget's look rotation turned -90° about its right axis, and Rear
		// adds a 180° turn about forward; any other face leaves identity.
		switch (ActiveFace)
		{
			case FaceEnum.Front:
			newLocalRotation = Quaternion.AngleAxis(-90, HoldableTarget.transform.right) * Quaternion.LookRotation(HoldableTarget.transform.forward, HoldableTarget.transform.up);
				break;
			case FaceEnum.Rear:
			newLocalRotation = Quaternion.AngleAxis(-90, HoldableTarget.transform.right) * Quaternion.AngleAxis(180, HoldableTarget.transform.forward) * Quaternion.LookRotation(HoldableTarget.transform.forward, HoldableTarget.transform.up);
				break;
		}
        
        //Add in base rotation
        newLocalRotation *= BaseRotation;
		// Focus itself tweens only position and hands rotation to the input manager; while Held,
		// FixedUpdate takes rotation from GetControlRotation.
		if (rotateBaseObject)
			KTInputManager.Instance.RotateBaseObject(transform.rotation, newLocalRotation, time);

		if(rotateControls)
			KTInputManager.Instance.RotateControlsToFocus(newLocalRotation, time);
		Vector3 newOffsetPosition = HoldableTarget.transform.position;
		newOffsetPosition += HoldableTarget.transform.forward * Mathf.Abs(focusDistance);
		Vector3 localPositionOfFocus = Vector3.zero;
		// When a child is focused, its local offset is rotated into the new orientation and scaled
		// so the child, not the object's origin, lands on the focus point, e.g. local (0,0,0.1) at
		// scale 2 shifts the target by the rotated (0,0,0.2).
		if (t.gameObject != this.gameObject)
		{
			localPositionOfFocus = newLocalRotation * t.localPosition;
			localPositionOfFocus = new Vector3(localPositionOfFocus.x * t.lossyScale.x, localPositionOfFocus.y * t.lossyScale.y, localPositionOfFocus.z * t.lossyScale.z);
		}

		// Starting from the current position and cancelling earlier tweens means an interrupted
		// focus begins where the object is, with no old tween still moving the helper.
		tempTweenTransform.position = transform.position;
		LeanTween.cancel(tempTweenTransform.gameObject);
		LeanTween.move(tempTweenTransform.gameObject, newOffsetPosition - localPositionOfFocus, time).setEase(LeanTweenType.easeInOutSine);
	}

	[ContextMenu("Hold")]
	public void Hold()
	{
		logger.DebugFormat("FloatingHoldable Hold: {0}", name);

		Focus(transform, FocusDistance, true, false, PickupTime);
		HoldState = HoldStateEnum.Held;
	}

	protected void OnLetGoTweenComplete()
	{
		// Snapping to the exact rest pose removes whatever gap remains between the last
		// FixedUpdate copy and the tween's end.
		cachedRigidbody.position = targetRestPosition;
		cachedRigidbody.rotation = targetRestRotation;

		HoldState = HoldStateEnum.Idle;

		if (OnLetGoComplete != null)
			OnLetGoComplete();

		if (LetGoSound != null && LetGoSound != string.Empty && gameObject.activeInHierarchy)
		{
      MasterAudio.PlaySound3DAtTransform(LetGoSound, transform);
		}
	}

	[ContextMenu("LetGo")]
	public void LetGo()
	{
		logger.DebugFormat("LetGo: {0}", name);

		HoldState = HoldStateEnum.ReturningToPosition;
		targetRestPosition = origPosition;
		switch (ActiveFace)
		{
			case FaceEnum.Front:
				targetRestRotation = origRotation;
				break;
			case FaceEnum.Rear:
				// A rear-facing object is set down turned 180° about world forward from its
				// original rotation.
				targetRestRotation = Quaternion.AngleAxis(180, Vector3.forward) * origRotation;
				break;
		}

		tempTweenTransform.position = transform.position;
		tempTweenTransform.rotation = transform.rotation;
		LeanTween.cancel(tempTweenTransform.gameObject);
		// Only the move tween carries the completion callback; it shares ReturnToPositionTime with
		// the rotate tween, so both end together.
		LeanTween.move(tempTweenTransform.gameObject, targetRestPosition, ReturnToPositionTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnLetGoTweenComplete);
		LeanTween.rotate(tempTweenTransform.gameObject, targetRestRotation.eulerAngles, ReturnToPositionTime).setEase(LeanTweenType.easeInOutSine);

		if (OnLetGo != null)
			OnLetGo();
	}

	public void AddInteractionPunch(Vector3 pointOfContact, float punchAmplitude, float punchDuration, float punchOscillationPeriod)
	{
		Vector3 holdObjectPosition = transform.position;
		Vector3 holdObjectToPoint = pointOfContact - holdObjectPosition;
		holdObjectToPoint.Normalize();
		// The punch axis is perpendicular to both the contact direction and the object's up axis,
		// and is flipped for the front face.
		punchAxis = Vector3.Cross(holdObjectToPoint, transform.up);

		if (ActiveFace == FaceEnum.Front)
			punchAxis = -punchAxis;

		if (punchTween != null)
			punchTween.cancel();

		// The punch ease shapes the 0..amplitude value over punchDuration, and OnPunchTweenUpdate
		// stores each value as the angle in degrees that FixedUpdate applies.
		punchTween = LeanTween.value(gameObject, OnPunchTweenUpdate, 0f, punchAmplitude, punchDuration)
			.setEase(LeanTweenType.punch)
			.setOnComplete(() =>
			{
			    punchTween = null;
			});
	}

	protected void OnPunchTweenUpdate(float val)
	{
		punchAmount = val;
	}

	/// <summary>
	/// Return the Selectable belonging to the face parameter.
	/// </summary>
	/// <param name="face">Face the Selectable is on.</param>
	/// <returns>Selectable of requested face. Could return null.</returns>
	public Selectable GetFaceSelectable(FaceEnum face)
	{
		Selectable retVal = null;
		// The first matching entry wins; Faces must not be null, and the result is null when no
		// entry has that face.
		for (int i = 0; i < Faces.Length; i++)
		{
			if (Faces[i].Face == face)
			{
				retVal = Faces[i].Selectable;
				break;
			}
		}

		return retVal;
	}

	protected float GetDistanceFromCamera()
	{
		var lowestDistance = float.MaxValue;
		if (DistanceCollider != null)
		{
			if (distanceColliderCorners == null)
			{
				Vector3 scaledSize = new Vector3(DistanceCollider.size.x * DistanceCollider.transform.lossyScale.x, DistanceCollider.size.y * DistanceCollider.transform.lossyScale.y, DistanceCollider.size.z * DistanceCollider.transform.lossyScale.z);
				distanceColliderCorners = new Vector3[8];
				// Each corner is the collider's center plus its transform's local position plus a
				// ± half of the scaled size on each axis, covering all eight sign combinations.
				distanceColliderCorners[0] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(scaledSize.x / 2f, scaledSize.y / 2f, scaledSize.z / 2f);
				distanceColliderCorners[1] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(scaledSize.x / 2f, scaledSize.y / 2f, -scaledSize.z / 2f);
				distanceColliderCorners[2] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(scaledSize.x / 2f, -scaledSize.y / 2f, scaledSize.z / 2f);
				distanceColliderCorners[3] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(scaledSize.x / 2f, -scaledSize.y / 2f, -scaledSize.z / 2f);
				distanceColliderCorners[4] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-scaledSize.x / 2f, scaledSize.y / 2f, scaledSize.z / 2f);
				distanceColliderCorners[5] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-scaledSize.x / 2f, scaledSize.y / 2f, -scaledSize.z / 2f);
				distanceColliderCorners[6] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-scaledSize.x / 2f, -scaledSize.y / 2f, scaledSize.z / 2f);
				distanceColliderCorners[7] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-scaledSize.x / 2f, -scaledSize.y / 2f, -scaledSize.z / 2f);
			}

			var cameraPos = SceneManager.Instance.PlayerController.transform.position;
			for (var i = 0; i < distanceColliderCorners.Length; i++)
			{
				// Corners are placed around the helper's position, not the rigidbody's, and
				// rotated by the collider's world rotation.
				var colliderCornerPosition = DistanceCollider.transform.rotation * distanceColliderCorners[i] + tempTweenTransform.position;
				// Depth is measured along HoldableTarget's forward axis from the player, not as
				// straight-line distance.
				var distance = Vector3.Dot(HoldableTarget.transform.forward,colliderCornerPosition - cameraPos);
				// Truncates toward zero to three decimals, e.g. 0.41276 becomes 0.412.
				distance = (int)(distance * 1000f) / 1000f;
				if (distance < lowestDistance)
					lowestDistance = distance;
			}
		}

		return lowestDistance;
	}

	public void Pause()
	{
		pausedHoldState = HoldState;
		HoldState = HoldStateEnum.Idle;
	}

	public void Resume()
	{
		HoldState = pausedHoldState;
		SceneManager.Instance.PlayerController.MoveCameraToHoldableTarget(HoldableTarget);
	}

	public enum HoldStateEnum
	{
		Held,
		ReturningToPosition,
		Idle
	}
	public string HoldSound;
	public string LetGoSound;
}
