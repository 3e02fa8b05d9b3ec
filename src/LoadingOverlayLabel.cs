/*
 * Shows a loading label by fading a PulseChildOpacity in, either at once or after a delay, and
 * hides it by fading it out.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utility;

public class LoadingOverlayLabel : MonoBehaviour {
    [SerializeField]public PulseChildOpacity ChildOpacity;

    public void Enable(float delay) {
        ChildOpacity.Opacity = 0f;

        if (delay > 0f) {
            StartCoroutine(Util.PerformDelegateAfterDelayRoutine(delay, () => { EnableLabel(); }));
            return;
        }

        EnableLabel();
    }

    protected void EnableLabel() {
        ChildOpacity.SetAnimation(PulseChildOpacity.AnimationState.FadeIn);
    }

    public void Disable() {
        // Cancels any delayed fade-in still pending, so it cannot bring the label back after it is
        // hidden.
        StopAllCoroutines();
        ChildOpacity.SetAnimation(PulseChildOpacity.AnimationState.FadeOutAndStop);
    }
}
