using System;
using UnityEngine;

public abstract class MenuAnimateInBase : MonoBehaviour
{
    public float InDelay;
    public float InDuration = 0.5f;

    public LeanTweenType TweenType = LeanTweenType.linear;

    /// <summary>
    /// When false, AnimateIn reports completion at once and the animation plays on by itself, so
    /// the screen does not wait for it.
    /// </summary>
    public bool WaitForComplete = true;

    protected Action completeHandler;

    [ContextMenu("AnimateIn")]
    public void TestAnimateIn()
    {
        this.AnimateIn (null);
    }

    /// <summary>
    /// Only one pending handler is held; a second call before completion overwrites the first,
    /// which would then never run.
    /// </summary>
    public virtual void AnimateIn(Action onComplete)
    {
        if (this.completeHandler != null)
        {
            Debug.LogError ("onComplete was not null! This is bad!");
        }
        this.completeHandler = onComplete;

        if (!this.WaitForComplete)
        {
            this.TweenCompleted ();
        }
    }

    public virtual void Pause()
    {
    }

    public virtual void Resume()
    {
    }

    /// <summary>
    /// Ends the animation at its end and reports completion; subclasses stop their tweens first.
    /// </summary>
    public virtual void CancelAndComplete()
    {
        this.TweenCompleted ();
    }

    /// <summary>
    /// The handler is cleared after it runs, so a later TweenCompleted call does nothing until
    /// AnimateIn stores a new one.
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
