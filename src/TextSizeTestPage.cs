/*
 * Tuning page for text sizes and hold distance on the bomb binder. Awake hooks each of the six
 * buttons' InteractiveObject so that OnInteract sets a flag and OnInteractEnded clears it, which
 * makes the buttons hold-to-repeat. FixedUpdate applies a fixed step for each set flag and
 * refreshes the readouts on every physics step. SetupSelectable places the buttons under the
 * binder's Selectable and makes that Selectable KTInputManager's root.
 */
using UnityEngine;
using TMPro;


public class TextSizeTestPage : MonoBehaviour {
	public BombBinder BombBinder;
	public TextMeshPro LabelText;
	public TextMeshPro MainText;

	public TextMeshPro LabelTextDisplay;
	public TextMeshPro MainTextDisplay;
	public TextMeshPro HoldDistanceDisplay;
	public TextMeshPro ActualHoldDistanceDisplay;
	public TextMeshPro CameraOffset;

	public Selectable DecreaseLabel;
	public Selectable IncreaseLabel;
	public Selectable DecreaseText;
	public Selectable IncreaseText;
	public Selectable DecreaseHold;
	public Selectable IncreaseHold;

	protected bool increaseLabelSize = false;
	protected bool decreaseLabelSize = false;
	protected bool increaseTextSize = false;
	protected bool decreaseTextSize = false;
	protected bool increaseHoldSize = false;
	protected bool decreaseHoldSize = false;

	/// <summary>
	/// Holding an increase and a decrease for the same value at once cancels out, since each flag
	/// applies its own step.
	/// </summary>
	public void Awake()
	{
		IncreaseLabel.GetComponent<InteractiveObject>().OnInteract += delegate
		{
			this.increaseLabelSize = true;
		};
		
		IncreaseLabel.GetComponent<InteractiveObject>().OnInteractEnded += delegate
		{
			this.increaseLabelSize = false;
		};

		DecreaseLabel.GetComponent<InteractiveObject>().OnInteract += delegate
		{
			this.decreaseLabelSize = true;
		};
		
		DecreaseLabel.GetComponent<InteractiveObject>().OnInteractEnded += delegate
		{
			this.decreaseLabelSize = false;
		};

		IncreaseText.GetComponent<InteractiveObject>().OnInteract += delegate
		{
			this.increaseTextSize = true;
		};
		
		IncreaseText.GetComponent<InteractiveObject>().OnInteractEnded += delegate
		{
			this.increaseTextSize = false;
		};

		DecreaseText.GetComponent<InteractiveObject>().OnInteract += delegate
		{
			this.decreaseTextSize = true;
		};
		
		DecreaseText.GetComponent<InteractiveObject>().OnInteractEnded += delegate
		{
			this.decreaseTextSize = false;
		};

		IncreaseHold.GetComponent<InteractiveObject>().OnInteract += delegate
		{
			this.increaseHoldSize = true;
		};
		
		IncreaseHold.GetComponent<InteractiveObject>().OnInteractEnded += delegate
		{
			this.increaseHoldSize = false;
		};

		DecreaseHold.GetComponent<InteractiveObject>().OnInteract += delegate
		{
			this.decreaseHoldSize = true;
		};
		
		DecreaseHold.GetComponent<InteractiveObject>().OnInteractEnded += delegate
		{
			this.decreaseHoldSize = false;
		};
	}
	
	protected void FixedUpdate()
	{
		// Steps are applied per fixed update. At Unity's default 0.02 s step, holding a font
		// button changes size by 0.025 per second, and holding a hold button changes the distance
		// by 0.05 m per second.
		float fontSizeStep = 0.0005f;
		float holdDistanceStep = 0.001f;

		if (increaseLabelSize)
		{
			LabelText.fontSize += fontSizeStep;
		}

		if (decreaseLabelSize)
		{
			LabelText.fontSize -= fontSizeStep;
		}

		if (increaseTextSize)
		{
			MainText.fontSize += fontSizeStep;
		}
		
		if (decreaseTextSize)
		{
			MainText.fontSize -= fontSizeStep;
		}

		if (increaseHoldSize)
		{
			// Hold() is called again after each change for as long as the button is held.
			BombBinder.GetComponent<FloatingHoldable>().FocusDistance += holdDistanceStep;
			BombBinder.GetComponent<FloatingHoldable>().Hold();
		}
		
		if (decreaseHoldSize)
		{
			BombBinder.GetComponent<FloatingHoldable>().FocusDistance -= holdDistanceStep;
			BombBinder.GetComponent<FloatingHoldable>().Hold();
		}

		LabelTextDisplay.text = "Label size: " + LabelText.fontSize;
		MainTextDisplay.text = "Main Text: " + MainText.fontSize;
		HoldDistanceDisplay.text = "Hold Distance: " + BombBinder.GetComponent<FloatingHoldable>().FocusDistance + "m";
		// The configured FocusDistance is shown next to the measured world distance from the
		// binder to the player's active center, so the two can be compared.
		ActualHoldDistanceDisplay.text = "Actual Hold Distance: " + Vector3.Distance(BombBinder.transform.position, SceneManager.Instance.PlayerController.GetActiveCenterTransform().position) + "m";

		// Offset from FloatingHoldableTargetTransform to the active center, in world metres, shown
		// as x, y, z.
		Vector3 offsetVector = SceneManager.Instance.PlayerController.GetActiveCenterTransform().position - SceneManager.Instance.PlayerController.FloatingHoldableTargetTransform.transform.position;
		CameraOffset.text = string.Format("({0}m, {1}m, {2}m)", offsetVector.x, offsetVector.y, offsetVector.z);
	}

	public void SetupSelectable()
	{
		// The six buttons are listed as decrease/increase pairs with a row length of 2. The
		// binder's Selectable is initialised after its children are set, and each button gets its
		// Parent before its own Init.
		BombBinder.Selectable.Children = new Selectable[] {DecreaseLabel, IncreaseLabel, DecreaseText, IncreaseText, DecreaseHold, IncreaseHold};
		BombBinder.Selectable.ChildRowLength = 2;
		BombBinder.Selectable.Init();
		IncreaseLabel.Parent = BombBinder.Selectable;
		DecreaseLabel.Parent = BombBinder.Selectable;
		IncreaseText.Parent = BombBinder.Selectable;
		DecreaseText.Parent = BombBinder.Selectable;
		IncreaseHold.Parent = BombBinder.Selectable;
		DecreaseHold.Parent = BombBinder.Selectable;
		IncreaseLabel.Init();
		DecreaseLabel.Init();
		IncreaseText.Init();
		DecreaseText.Init();
		IncreaseHold.Init();
		DecreaseHold.Init();
		// Finally, the binder's Selectable becomes KTInputManager's root and its default is
		// selected.
		KTInputManager.Instance.RootSelectable = BombBinder.Selectable;
		KTInputManager.Instance.SelectRootDefault(true);
	}
}
