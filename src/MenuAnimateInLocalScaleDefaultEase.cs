/*
 * Animates a menu object in by growing it from near-zero scale to the scale it had when AnimateIn
 * was called, then reports completion through TweenCompleted. The object stays inactive until the
 * tween's first update, so it is not shown at full size during the delay. Pause and Resume forward
 * to the running tween. CancelAndComplete jumps straight to the end state.
 */
using System;
using UnityEngine;

public class MenuAnimateInLocalScaleDefaultEase : MenuAnimateInBase
{
    protected LTDescr tween;
    protected Vector3 desiredScale;

    public override void AnimateIn(Action onComplete)
    {
        base.AnimateIn (onComplete);

        this.desiredScale = this.transform.localScale;

        // Disabling our game object helps with some scripts that run in an Awake function and we want to then make visible, but tweening begins before our object is active again.
        this.gameObject.SetActive (false);
        // Captured by the update callback, so the object is reactivated once, on the first update
        // after the delay.
        bool needToReenableGO = true;

        this.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        this.tween = LeanTween.scale(this.gameObject, desiredScale, InDuration).setDelay(InDelay).setEase(TweenType).setOnUpdate((Vector3 newValue) => {
            if (needToReenableGO)
            {
                this.gameObject.SetActive(true);
                needToReenableGO = false;
            }
        }).setOnComplete(() => {
            this.tween = null;

            this.TweenCompleted ();
        });
    }

    public override void Pause()
    {
        if (this.tween != null)
        {
            this.tween.pause ();
        }
    }

    public override void Resume()
    {
        if (this.tween != null)
        {
            this.tween.resume ();
        }
    }

    public override void CancelAndComplete ()
    {
        // If no tween is running, scale and active state are left as they are and only completion
        // is reported.
        if (this.tween != null && LeanTween.isTweening (this.tween.uniqueId))
        {
            this.tween.cancel ();
            this.transform.localScale = this.desiredScale;
            this.gameObject.SetActive (true);
        }

        this.tween = null;

        this.TweenCompleted ();
    }
}
