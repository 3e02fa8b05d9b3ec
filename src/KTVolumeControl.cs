/*
 * Shows a volume popup at the crosshair for 1.5 seconds after the VR device reports a volume
 * change, then fades it out with LeanTween and hides it. Each UpdatePosition call checks the time
 * since the last change, picks the texture strip for the current level by offset, and scales and
 * places the popup from the crosshair transform and distance. All mode changes go through
 * SwitchRenderMode, which acts only on an actual change and cancels any running tween first.
 */
using UnityEngine;

using Assets.Scripts.Input;
using Assets.Scripts.VR;


public class KTVolumeControl : MonoBehaviour
{
    protected enum RenderModeEnum
    {
        Visible,
        FadingOut,
        Disabled
    }

    private const float showPopupTime = 1.5f;
    private const float popupOffsetY = .128f;
    private const float popupDepth = 1.8f;

    /// <summary>
    /// Levels run from 0 to maxVolume, which gives 16 strips in the texture, one per level.
    /// </summary>
    private const int maxVolume = 15;
    private const int numVolumeImages = 16;

    public float MinScale;
    public float MaxScale;
    public float FadeOutTime;

    private Vector3 baseScale;
    private RenderModeEnum currentRenderMode;

    void Start()
    {
        // The enum field starts at Visible, so this switch to Disabled is a real change and
        // cancels any tweens on the object.
        renderer.enabled = false;
        baseScale = transform.localScale;
        SwitchRenderMode(RenderModeEnum.Disabled);
    }

    public virtual void UpdatePosition(Transform crosshairTransform, float distanceFromCamera)
    {
        // A value of -1 is treated as no recorded change, and the popup shows only while the time
        // stays below showPopupTime.
        double timeSinceLastVolumeChange = AbstractVRDevice.Instance.GetTimeSinceLastVolumeChange();

        // Show the image.
        if (timeSinceLastVolumeChange != -1 && timeSinceLastVolumeChange < showPopupTime)
        {
            // The texture offset is computed below: level 15 gives offset 0 and level 0 gives
            // 15/16 = 0.9375, one strip per level step.
            SwitchRenderMode(RenderModeEnum.Visible);

            // Update the offset to change the part of the texture that's visible.
            renderer.sharedMaterial.mainTextureOffset = new Vector2(0, (maxVolume - AbstractVRDevice.Instance.GetVolumeLevel()) / (float)numVolumeImages);

            if (crosshairTransform != null)
            {
                // Distance is mapped over 0 to 10 units. For example, 5 gives halfway between
                // MinScale and MaxScale, and 10 or more gives MaxScale.
                float scale = Mathf.Clamp(Mathf.Lerp(MinScale, MaxScale, distanceFromCamera/10f), MinScale, MaxScale);
                transform.rotation = crosshairTransform.rotation;
                // Raises the popup above the crosshair by popupOffsetY, scaled so the gap grows
                // with the popup.
                transform.position = crosshairTransform.position + transform.up * popupOffsetY * scale;
                transform.localScale = new Vector3(scale * baseScale.x, scale * baseScale.y, scale * baseScale.z);
            }
        }
        // Fade out
        else
        {
            SwitchRenderMode(RenderModeEnum.FadingOut);
        }
    }
    // Switches between rendering modes, cancels tweens if present.
    protected void SwitchRenderMode(RenderModeEnum renderMode)
    {
        // Repeated calls with the same mode do nothing, so per-call FadingOut requests do not
        // restart the fade. A new volume change during a fade cancels it and resets the color to
        // opaque white.
        if (currentRenderMode != renderMode)
        {
            currentRenderMode = renderMode;
            LeanTween.cancel(gameObject);

            switch (currentRenderMode)
            {
                case RenderModeEnum.Visible:
                    renderer.enabled = true;
                    renderer.sharedMaterial.color = Color.white;
                    break;
                case RenderModeEnum.FadingOut:
                    // The alpha tweens from 1 to 0 over FadeOutTime, then AfterFadeOut switches to
                    // Disabled, which turns the renderer off.
                    LeanTween.value(gameObject, UpdateFadeColor, Color.white, new Color(1f, 1f, 1f, 0f), FadeOutTime).setOnComplete(AfterFadeOut);
                    break;
                case RenderModeEnum.Disabled:
                    renderer.enabled = false;
                    break;
            }
        }
    }

    protected void UpdateFadeColor(Color color)
    {
        renderer.sharedMaterial.color = color;
    }
    protected void AfterFadeOut()
    {
        SwitchRenderMode(RenderModeEnum.Disabled);
    }
}
