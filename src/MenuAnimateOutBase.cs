using System;
using UnityEngine;

public abstract class MenuAnimateOutBase : MonoBehaviour
{
    public float OutDelay;
    public float OutDuration = 0.5f;

    public LeanTweenType TweenType = LeanTweenType.linear;

    protected Action completeHandler;

    [ContextMenu("AnimateOut")]
    public void TestAnimateOut()
    {
        this.AnimateOut (null);
    }

    /// <summary>
    /// Only one pending handler is held; a second call before completion overwrites the first,
    /// which would then never run.
    /// </summary>
    public virtual void AnimateOut(Action onComplete)
    {
        if (this.completeHandler != null)
        {
            Debug.LogError ("onComplete was not null! This is bad!");
        }
        this.completeHandler = onComplete;
    }

    /// <summary>
    /// The handler is cleared before it runs, so a later TweenCompleted call does nothing until
    /// AnimateOut stores a new one, which the handler itself may do.
    /// </summary>
    protected void TweenCompleted ()
    {
        if (this.completeHandler != null)
        {
            Action handler = this.completeHandler;
            this.completeHandler = null;
            handler ();
        }
    }
}
