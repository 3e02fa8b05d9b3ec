/*
 * Exit animation that shrinks the object to zero scale with the base delay, duration and ease,
 * then runs the stored completion handler.
 */
using System;
using UnityEngine;

public class MenuAnimateOutLocalScaleDefaultEase : MenuAnimateOutBase
{
    public override void AnimateOut(Action onComplete)
    {
        base.AnimateOut (onComplete);

        Vector3 desiredScale = Vector3.zero;

        LeanTween.scale(this.gameObject, desiredScale, this.OutDuration).setDelay(this.OutDelay).setEase(TweenType).setOnComplete(() => {
            this.TweenCompleted();
        });
    }
}
