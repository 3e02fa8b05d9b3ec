/*
 * Pulses the alpha of active VertexColor and TextMeshPro children between MinOpacity and
 * MaxOpacity, or fades them to zero and stops. SetAnimation cancels any running tween and starts
 * one for the new state. Each tween's completion chains into the next state, so FadeIn and FadeOut
 * alternate until another state is set. Pause and Resume act on the running tween, and the paused
 * flag also keeps tween updates from writing opacity.
 */
using UnityEngine;

public class PulseChildOpacity : MonoBehaviour
{
    public enum AnimationState
    {
        Idle = 0,
        FadeIn = 1,
        FadeOut = 2,
        FadeOutAndStop = 3
    }

    public float MinOpacity = 0.75f;
    public float MaxOpacity = 1f;

    public float AnimationTime = 0.5f;

    public float FadeOutDelay = 0.5f;

    /// <summary>
    /// Starts at 0, so the first FadeIn tweens from 0 whatever alpha the children had.
    /// </summary>
    private float opacity = 0f;
    public float Opacity
    {
        get
        {
            return this.opacity;
        }

        set
        {
            this.opacity = value;

            // Children are looked up on every write, without including inactive ones. Inactive
            // children keep their alpha, and newly added children are picked up on the next write.
            VertexColor[] vertColourChildren = GetComponentsInChildren<VertexColor>();

            foreach (VertexColor child in vertColourChildren)
            {
                child.VertColor = new Color(child.VertColor.r, child.VertColor.g, child.VertColor.b, value);
            }

            TMPro.TextMeshPro[] textMeshProChildren = GetComponentsInChildren<TMPro.TextMeshPro>();
            foreach (TMPro.TextMeshPro child in textMeshProChildren)
            {
                child.color = new Color(child.color.r, child.color.g, child.color.b, value);
            }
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

        // Cancelling first leaves at most one tween driving opacity at a time.
        if (this.currentAnim != null)
        {
            this.currentAnim.cancel ();
            this.currentAnim = null;
        }

        // Idle matches no case, so it leaves opacity where the cancelled tween left it.
        switch (this.currentAnimationState)
        {
        case AnimationState.FadeIn:
            // Starts from the current Opacity rather than MinOpacity, so a pulse begun partway
            // through a fade continues without a jump.
            this.currentAnim = LeanTween.value (this.gameObject, UpdateOpacityTween, this.Opacity, this.MaxOpacity, this.AnimationTime).setEase (LeanTweenType.easeInOutQuad).setOnComplete (() => {
                this.SetAnimation (AnimationState.FadeOut);
            });
            break;
        case AnimationState.FadeOut:
            // Waits FadeOutDelay at the top before dropping. With the defaults, one cycle is 0.5 s
            // up, a 0.5 s hold and 0.5 s down to 0.75.
            this.currentAnim = LeanTween.value (this.gameObject, UpdateOpacityTween, this.Opacity, this.MinOpacity, this.AnimationTime).setEase (LeanTweenType.easeInOutQuad).setDelay(FadeOutDelay).setOnComplete (() => {
                this.SetAnimation (AnimationState.FadeIn);
            });
            break;
        case AnimationState.FadeOutAndStop:
            // Takes half the pulse time, 0.25 s with the defaults, after the same delay;
            // completion then moves to Idle, which starts no tween.
            this.currentAnim = LeanTween.value (this.gameObject, UpdateOpacityTween, this.Opacity, 0f, this.AnimationTime / 2f).setEase (LeanTweenType.easeInOutQuad).setDelay(FadeOutDelay).setOnComplete (() => {
                this.SetAnimation (AnimationState.Idle);
            });
            break;
        }
    }

    protected void UpdateOpacityTween(float val)
    {
        // While paused, incoming values are dropped rather than applied.
        if (!this.paused)
        {
            this.Opacity = val;
        }
    }
}
