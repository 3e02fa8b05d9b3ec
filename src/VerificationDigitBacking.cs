/*
 * Pulses the alpha of this object's own VertexColor between MinOpacity and MaxOpacity with
 * one-second ease-out tweens. Unlike PulseChildOpacity, it chains states from the update callback.
 * Once a value comes within 0.01 of either bound, it starts a tween toward the other bound. Pause
 * and Resume act on the current tween, and the paused flag also stops updates from being applied.
 */
using UnityEngine;

public class VerificationDigitBacking : MonoBehaviour
{
    public enum AnimationState
    {
        Idle = 0,
        FadeIn = 1,
        FadeOut = 2
    }

    public float MinOpacity = 0.25f;
    public float MaxOpacity = 1f;

    protected float animationTime = 1f;

    /// <summary>
    /// Write-only, and it needs a VertexColor on the same object; only alpha changes.
    /// </summary>
    public float Opacity
    {
        set
        {
            VertexColor vertColor = this.GetComponent<VertexColor> ();
            vertColor.VertColor = new Color(vertColor.VertColor.r, vertColor.VertColor.g, vertColor.VertColor.b, value);
        }
    }

    protected AnimationState currentAnimationState;
    protected LTDescr currentAnim;

    protected bool paused;

    public void Resume()
    {
        this.paused = false;
        if (this.currentAnim != null)
        {
            this.currentAnim.resume ();
        }
    }

    public void Pause()
    {
        this.paused = true;
        if (this.currentAnim != null)
        {
            this.currentAnim.pause ();
        }
    }

    public void SetAnimation(AnimationState newState)
    {
        this.currentAnimationState = newState;

        if (this.currentAnim != null)
        {
            this.currentAnim.cancel ();
            this.currentAnim = null;
        }

        // Idle has no case, so it stops the pulse at the alpha last written.
        switch (this.currentAnimationState)
        {
        case AnimationState.FadeIn:
            // Both states start from a fixed bound, not the current alpha, so switching partway
            // through jumps to that bound.
            this.currentAnim = LeanTween.value (this.gameObject, UpdateOpacityTween, this.MinOpacity, this.MaxOpacity, this.animationTime).setEase (LeanTweenType.easeOutQuint);
            break;
        case AnimationState.FadeOut:
            this.currentAnim = LeanTween.value (this.gameObject, UpdateOpacityTween, this.MaxOpacity, this.MinOpacity, this.animationTime).setEase (LeanTweenType.easeOutQuint);
            break;
        }
    }

    protected void UpdateOpacityTween(float val)
    {
        if (!this.paused)
        {
            this.Opacity = val;

            // With the defaults, a value below 0.26 switches to FadeIn and a value above 0.99
            // switches to FadeOut; the tween itself has no completion handler.
            if (val < this.MinOpacity + 0.01f)
            {
                this.SetAnimation (AnimationState.FadeIn);
            }

            if (val > this.MaxOpacity - 0.01f)
            {
                this.SetAnimation (AnimationState.FadeOut);
            }
        }
    }
}
