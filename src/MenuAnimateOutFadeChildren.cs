/*
 * Fades every TextMeshPro, TextMesh and VertexColor beneath this object, inactive ones included,
 * to zero alpha with one tween each. Completion is reported only after all those tweens have
 * finished. A shared closure counts finished tweens against the total, and with no children
 * completion is reported at once. Each tween keeps the child's RGB and moves only alpha, using the
 * base class's delay, duration and ease.
 */
using System;
using UnityEngine;

public class MenuAnimateOutFadeChildren : MenuAnimateOutBase
{
    protected int onCompleteTargetCount;
    protected int onCompleteCurrentCount;

    public override void AnimateOut(Action onComplete)
    {
        base.AnimateOut (onComplete);

        TMPro.TextMeshPro[] textMeshProChildren = this.GetComponentsInChildren<TMPro.TextMeshPro>(true);
        TextMesh[] textMeshChildren = this.GetComponentsInChildren<TextMesh>(true);
        VertexColor[] vertexColorChildren = this.GetComponentsInChildren<VertexColor>(true);

        // Both counters are reset on every call, so a repeated AnimateOut counts from zero against
        // the new child total.
        this.onCompleteCurrentCount = 0;
        // Example: 2 TextMeshPro, 1 TextMesh and 3 VertexColor children give a target of 6, so
        // TweenCompleted runs on the sixth tween completion.
        this.onCompleteTargetCount = vertexColorChildren.Length + textMeshProChildren.Length + textMeshChildren.Length;

        // With no children, no tween would ever call back, so completion is reported directly.
        if(this.onCompleteTargetCount == 0)
        {
            this.TweenCompleted ();
            return;
        }

        // One closure is shared by all three loops; only the completion that brings the count up
        // to the target calls TweenCompleted.
        Action onTweenCompletedAction = () => {
            this.onCompleteCurrentCount++;

            if(this.onCompleteCurrentCount == this.onCompleteTargetCount)
            {
                this.TweenCompleted ();
            }
        };

        for (int childIndex = 0; childIndex < textMeshProChildren.Length; childIndex++)
        {
            TMPro.TextMeshPro child = textMeshProChildren [childIndex];

            Color oldColor = child.color;
            // This copy gets alpha 0 and becomes the tween's end value; its RGB matches the start,
            // so only opacity changes.
            Color desiredColor = child.color;
            desiredColor.a = 0f;
            child.color = oldColor;

            // The tween is bound to the child's own object, and each interpolated colour is
            // written straight back to the child.
            LeanTween.value (child.gameObject, oldColor, desiredColor, this.OutDuration).setDelay(this.OutDelay).setEase(this.TweenType).setOnComplete(onTweenCompletedAction).setOnUpdate((Color newColor) => {
                child.color = newColor;
            });
        }

        for (int childIndex = 0; childIndex < textMeshChildren.Length; childIndex++)
        {
            TextMesh child = textMeshChildren [childIndex];

            Color oldColor = child.color;
            Color desiredColor = child.color;
            desiredColor.a = 0f;
            child.color = oldColor;

            LeanTween.value (child.gameObject, oldColor, desiredColor, this.OutDuration).setDelay(this.OutDelay).setEase(this.TweenType).setOnComplete(onTweenCompletedAction).setOnUpdate((Color newColor) => {
                child.color = newColor;
            });
        }

        for (int childIndex = 0; childIndex < vertexColorChildren.Length; childIndex++)
        {
            // VertexColor exposes its colour as VertColor, which is read and tweened in place of
            // color.
            VertexColor child = vertexColorChildren [childIndex];

            Color oldColor = child.VertColor;
            Color desiredColor = child.VertColor;
            desiredColor.a = 0f;
            child.VertColor = oldColor;

            LeanTween.value (child.gameObject, oldColor, desiredColor, this.OutDuration).setDelay(this.OutDelay).setEase(this.TweenType).setOnComplete(onTweenCompletedAction).setOnUpdate((Color newColor) => {
                child.VertColor = newColor;
            });
        }
    }
}
