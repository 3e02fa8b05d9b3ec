/*
 * Exit animation that moves the object from its current local position by RelativeEndPosition with
 * the base delay, duration and ease, then calls TweenCompleted.
 */
using System;
using UnityEngine;

public class MenuAnimateOutLocalPositionDefaultEase : MenuAnimateOutLocalPosition
{
    public override void AnimateOut(Action onComplete)
    {
        base.AnimateOut (onComplete);

        // The offset is added to the position at call time, so two calls move the object twice as
        // far.
        Vector3 desiredPosition = this.transform.localPosition + this.RelativeEndPosition;

        LeanTween.moveLocal(this.gameObject, desiredPosition, this.OutDuration).setDelay(this.OutDelay).setEase(this.TweenType).setOnComplete(() => {
            this.TweenCompleted();
        });
    }
}
