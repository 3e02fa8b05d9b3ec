using Assets.Scripts.VR;
using UnityEngine;

/// <summary>
/// Places a gaze reticle along the GazeTracker's up axis each frame, scaled by distance, faded in
/// on hits and switchable to a long-press timer display.
/// </summary>
public class Crosshair : MonoBehaviour
{
    public enum CrosshairModeEnum
    {
        FadeOut,
        Hit,
        Timer
    }

    public GazeTracker GazeTracker;
    public KTVolumeControl VolumeControl;

    // These parameters are for scaling the crosshair depending on its distance from the camera
    public float offsetFromObjects = 0.1f;
    public float MinScale = 0.01f;
    public float MaxScale = 0.5f;

    public float FadeOutTime = 0.5f;

    public Material HitMaterial;
    public Material TimerMaterial;

    private Transform thisTransform;
    private float lastHitDistance;
    private float currentDistance;
    /// <summary>
    /// Hit-distance jumps larger than this snap instantly instead of easing, so the reticle does
    /// not glide through space between distant surfaces.
    /// </summary>
    private float MaxDistanceToLerpCrosshair = 0.2f;
    private float CrosshairLerpSpeed = 10;
    private CrosshairModeEnum currentRenderMode;

    private bool isCrosshairEnabled;
    private bool showCrosshair;

    void Awake()
    {
        thisTransform = transform;
        currentRenderMode = CrosshairModeEnum.FadeOut;
        UpdateFadeColor(new Color(1f, 1f, 1f, 0));
        // Starting distance used until the first raycast hit; the reticle eases from here.
        lastHitDistance = 0.5f;
    }

    public void EnableCrosshairReticule()
    {
        isCrosshairEnabled = true;
    }

    public void DisableCrosshairReticule()
    {
        isCrosshairEnabled = false;
    }

    void LateUpdate()
    {
        Vector3 camOrigin = GazeTracker.transform.position;
        // The tracker's up axis, not its forward axis, is treated as the gaze direction here and
        // in GazeTracker.
        Vector3 camDirection = GazeTracker.transform.up;

        Ray ray = new Ray(camOrigin, camDirection);
        Debug.DrawRay(ray.origin, ray.direction, Color.red, 0.3f);

        // Only layer 11 is tested, so colliders on other layers neither stop the ray nor show the
        // reticle.
        int selectionLayerMask = 1 << 11;
        RaycastHit hit;

        // Add a ray in the UP direction for show the reticule directly on the button
        bool isHit = Physics.Raycast(ray, out hit, 100, selectionLayerMask);
        if (isHit)
        {
            // Kept across frames, so on a miss the reticle stays at the last hit distance while it
            // fades out.
            lastHitDistance = hit.distance;

            // make sure the jump from hit distance to next is not too high, otherwise we can get an unwanted lerp
            if ((Mathf.Abs(lastHitDistance - currentDistance) > MaxDistanceToLerpCrosshair))
            {
                currentDistance = lastHitDistance;
            }

            CrosshairOccluder occluder = hit.collider.GetComponent<CrosshairOccluder>();
            if (occluder != null && occluder.HideCrosshair)
            {
                showCrosshair = false;
            }
            else
            {
                showCrosshair = isCrosshairEnabled;
            }
        }

        // lerp to the raycast endpoint to make the reticle gracefully approach the selectables
        currentDistance = Mathf.Lerp(currentDistance, lastHitDistance, Time.deltaTime * CrosshairLerpSpeed);

        // apply the position and forward, and push back by the amount
        thisTransform.position = ray.origin + ray.direction * currentDistance + -camDirection * offsetFromObjects;
        thisTransform.forward = camDirection;

        // set the local-spacescale of the marker, so it's smaller when it's closer
        float crossHairScale = Mathf.Clamp(Mathf.Lerp(MinScale, MaxScale, currentDistance / 10f), MinScale, MaxScale);
        transform.localScale = new Vector3(crossHairScale, crossHairScale, crossHairScale);

        // hide reticle if we don't hit something within the range
        if (isHit && showCrosshair)
        {
            SwitchRenderMode(CrosshairModeEnum.Hit);
        }
        else
        {
            SwitchRenderMode(CrosshairModeEnum.FadeOut);
        }
        
        if (AbstractVRDevice.Instance.IsVolumeControlSupported())
        {
            VolumeControl.UpdatePosition(transform, currentDistance);
        }
    }

    /// <summary>
    /// Timer mode can only be left for FadeOut, so hits cannot interrupt a charging long press.
    /// </summary>
    public void SwitchRenderMode(CrosshairModeEnum newRenderMode)
    {
        if (currentRenderMode != newRenderMode)
        {
            if (currentRenderMode == CrosshairModeEnum.Timer && newRenderMode != CrosshairModeEnum.FadeOut)
            {
                return;
            }

            currentRenderMode = newRenderMode;
            // Stops any running fade so it cannot overwrite the color set for the new mode.
            LeanTween.cancel(gameObject);

            switch (currentRenderMode)
            {
                case CrosshairModeEnum.FadeOut:
                    LeanTween.value(gameObject, UpdateFadeColor, Color.white, new Color(1f, 1f, 1f, 0), FadeOutTime);
                    break;
                case CrosshairModeEnum.Hit:
                    GetComponent<Renderer>().enabled = showCrosshair;
                    GetComponent<Renderer>().sharedMaterial = HitMaterial;
                    GetComponent<Renderer>().sharedMaterial.color = Color.white;
                    break;
                case CrosshairModeEnum.Timer:
                    GetComponent<Renderer>().enabled = true;
                    GetComponent<Renderer>().sharedMaterial = TimerMaterial;
                    TimerMaterial.SetColor("_Color", Color.white);
                    UpdateCursorTimer(0);
                    break;
            }

        }
    }

    public void UpdateCursorTimer(float timerPercentage)
    {
        float cutoff = Mathf.Clamp(1 - timerPercentage, 0.0f, 1.0f);
        TimerMaterial.SetFloat("_Cutoff", cutoff);
    }

    /// <summary>
    /// Writes to shared materials, so every renderer using the same material changes with the
    /// reticle.
    /// </summary>
    protected void UpdateFadeColor(Color color)
    {
        GetComponent<Renderer>().sharedMaterial.color = color;
        TimerMaterial.SetColor("_Color", color);
    }
}
