/*
 * Shows a spectator warning only on mirrored VR displays: hidden at Awake, then faded in from zero
 * opacity, held five seconds, faded out and hidden.
 */
using UnityEngine;
using System.Collections;

public class MirroredDisplayOverlay : MonoBehaviour
{
    public PulseChildOpacity SpectatorWarning;
    protected float spectatorWarningDisplayTime = 5.0f;


    void Awake()
    {
        SpectatorWarning.gameObject.SetActive(false);
    }

    public void ShowSpecatorWarning()
    {
        if (Assets.Scripts.VR.AbstractVRDevice.Instance.IsMirrorDisplay())
            StartCoroutine(ShowSpectatorWarningRoutine());
    }
    protected IEnumerator ShowSpectatorWarningRoutine()
    {
        SpectatorWarning.gameObject.SetActive(true);
        SpectatorWarning.Opacity = 0f;
        SpectatorWarning.SetAnimation(PulseChildOpacity.AnimationState.FadeIn);

        yield return new WaitForSeconds(spectatorWarningDisplayTime);

        SpectatorWarning.SetAnimation(PulseChildOpacity.AnimationState.FadeOutAndStop);
        // Waiting AnimationTime lets the fade-out finish before deactivation; otherwise the
        // warning would vanish abruptly.
        yield return new WaitForSeconds(SpectatorWarning.AnimationTime);

        SpectatorWarning.gameObject.SetActive(false);
    }
}
