/*
 * Base behaviour for stacked menu screens. Entering plays every animate-in child and reports
 * completion once all of them have called back. Leaving cancels entry, pauses, plays the
 * animate-out children, then cleans up and destroys the object. MoveToDepth pushes the screen back
 * in the stack by moving it, changing render queue offsets and fading its text and vertex colours,
 * scaled by alphas saved during Pause. The selection methods toggle crosshair occluders and the
 * selectionActive flag that gates Update's input handling.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;

public class MenuScreen : MonoBehaviour
{
    public BoxCollider[] CrosshairOccluders;

    public bool AllowDossierMenu = true;

    /// <summary>
    /// Set just before destruction, so animate-out callbacks that arrive late are ignored.
    /// </summary>
    protected bool thisHasBeenDestroyed = false;

    /// <summary>
    /// Gates per-frame input handling here and in subclasses. SetupSelection and ReleaseSelection
    /// toggle it.
    /// </summary>
    protected bool selectionActive = false;

    /// <summary>
    /// EnterScreen calls Load whenever this is false.
    /// </summary>
    protected bool loaded = false;

    /// <summary>
    /// EnterScreen and LeaveScreen share these to count animation callbacks against the number of
    /// animations started. Each method resets them before counting.
    /// </summary>
    private int onCompleteTargetCount = 0;
    private int onCompleteCurrentCount = 0;

    /// <summary>
    /// Counters for MoveToDepth's tweens, kept separate from the enter/leave counters.
    /// </summary>
    private int depthChangeOnCompleteTargetCount = 0;
    private int depthChangeOnCompleteCurrentCount = 0;

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Editor context-menu helper that plays the animations without any completion callback.
    /// </summary>
    [ContextMenu("Test AnimateIn")]
    public virtual void TestAnimateIn()
    {
        MenuAnimateInBase[] animations = this.GetComponentsInChildren<MenuAnimateInBase>();

        foreach (var anim in animations)
        {
            anim.AnimateIn(null);
        }
    }

    [ContextMenu("Test AnimateOut")]
    public virtual void TestAnimateOut()
    {
        MenuAnimateOutBase[] animations = this.GetComponentsInChildren<MenuAnimateOutBase>();

        foreach (var anim in animations)
        {
            anim.AnimateOut(null);
        }
    }

    public virtual void EnterScreen(Action onComplete)
    {
        // Load runs before the animations are gathered, so anything it builds is included in them.
        if (!this.loaded)
        {
            this.Load();
        }

        this.onCompleteCurrentCount = 0;

        MenuAnimateInBase[] animations = this.GetComponentsInChildren<MenuAnimateInBase>();
        this.onCompleteTargetCount = animations.Length;

        // With no animate-in components, completion fires at once. onComplete is invoked without a
        // null check here, so callers must pass one.
        if (this.onCompleteTargetCount == 0)
        {
            onComplete.Invoke();
            this.EnterScreenComplete();
        }
        else
        {
            foreach (var anim in animations)
            {
                anim.AnimateIn(delegate
                {
                    this.onCompleteCurrentCount++;

                    // Completion fires when the last animation callback arrives, and onComplete
                    // runs before EnterScreenComplete.
                    if (this.onCompleteCurrentCount == this.onCompleteTargetCount)
                    {
                        onComplete.Invoke();
                        this.EnterScreenComplete();
                    }
                });
            }
        }
    }

    public virtual void LeaveScreen(Action onComplete, bool animated = true)
    {
        MenuAnimateInBase[] inAnimations = this.GetComponentsInChildren<MenuAnimateInBase>();
        foreach (var anim in inAnimations)
        {
            // Entry animations are cut short before the exit starts. The shared counters are reset
            // only afterwards, so any entry count is discarded.
            anim.CancelAndComplete();
        }

        // Pause records non-opaque alphas and pauses entry animations before leaving.
        this.Pause();

        this.onCompleteCurrentCount = 0;

        MenuAnimateOutBase[] animations = this.GetComponentsInChildren<MenuAnimateOutBase>();
        this.onCompleteTargetCount = animations.Length;

        // Runs Cleanup, marks the screen destroyed, notifies the caller (null is allowed), then
        // destroys the GameObject.
        Action transitionComplete = delegate
        {
            this.Cleanup();
            this.thisHasBeenDestroyed = true;
            if (onComplete != null)
            {
                onComplete.Invoke();
            }
            Destroy(this.gameObject);
        };

        // Passing animated as false skips the out-animations entirely.
        if (this.onCompleteTargetCount == 0 || !animated)
        {
            transitionComplete.Invoke();
        }
        else
        {
            foreach (var anim in animations)
            {
                anim.AnimateOut(delegate
                {
                    // Callbacks that arrive after the screen has finished leaving are dropped.
                    if (!this.thisHasBeenDestroyed)
                    {
                        this.onCompleteCurrentCount++;

                        if (this.onCompleteCurrentCount == this.onCompleteTargetCount)
                        {
                            transitionComplete.Invoke();
                        }
                    }
                });
            }
        }
    }

    public virtual void MoveToDepth(int level, Action onComplete)
    {
        TextMeshPro[] tmpComponents = this.GetComponentsInChildren<TextMeshPro>(true);
        VertexColor[]  vcComponents = this.GetComponentsInChildren<VertexColor>(true);

        // Each text fade, each vertex-colour fade and the position tween all report to
        // fadeCompletedFn. For example, 3 texts and 2 vertex colours give a target of 6.
        this.depthChangeOnCompleteCurrentCount = 0;
        this.depthChangeOnCompleteTargetCount = vcComponents.Length + tmpComponents.Length + 1; // +1 for Move call

        if (this.depthChangeOnCompleteTargetCount == 0)
        {
            if (onComplete != null)
            {
                onComplete.Invoke();
            }
        }
        else
        {
            Action fadeCompletedFn = delegate
            {
                this.depthChangeOnCompleteCurrentCount += 1;

                if (this.depthChangeOnCompleteCurrentCount == this.depthChangeOnCompleteTargetCount)
                {
                    if (onComplete != null)
                    {
                        onComplete.Invoke();
                    }
                }
            };

            // Level is clamped to each table's last entry: level 5 against a 3-entry table reads
            // index 2. The offset then goes to every RenderQueueOffeset in the hierarchy.
            int tempRenderQueueOffset = MenuManager.Instance.StackRenderQueueOffsets[Mathf.Min(level, MenuManager.Instance.StackRenderQueueOffsets.Length - 1)];
            SetRenderQueueTemporaryOffset(this.transform, tempRenderQueueOffset);

            Vector3 newScreenPos = MenuManager.Instance.StackLocalPositionSteps[Mathf.Min(level, MenuManager.Instance.StackLocalPositionSteps.Length - 1)];
            LeanTween.moveLocal(this.gameObject, newScreenPos, MenuManager.Instance.StackMoveDuration).setEase(LeanTweenType.easeInOutQuad).setOnComplete(fadeCompletedFn);
            
            // trans is the stack alpha for this level. Each component multiplies it by its own
            // saved paused alpha.
            float trans = MenuManager.Instance.StackTransparencySteps[Mathf.Min(level, MenuManager.Instance.StackTransparencySteps.Length - 1)];
            
            // Inactive children are included, because the component arrays were gathered with
            // includeInactive set to true.
            for (int i = 0; i < tmpComponents.Length; ++i)
            {
                TextMeshPro child = tmpComponents[i];
                float pausedMultiplier = 1.0f;

                PausedTransparency pausedTransparency = child.GetComponent<PausedTransparency>();
                if (pausedTransparency)
                {
                    pausedMultiplier = pausedTransparency.Transparency;
                }

                Color startColor = child.color;
                Color endColor = child.color;
                // For example, trans 0.5 and a saved alpha of 0.75 give a target alpha of 0.375.
                // Components without a saved record use a multiplier of 1.
                endColor.a = trans * pausedMultiplier;
                LeanTween.value(child.gameObject, startColor, endColor, MenuManager.Instance.StackMoveDuration).setEase(LeanTweenType.linear).setOnComplete(fadeCompletedFn).setOnUpdate(delegate(Color newColor) { child.color = newColor; });
            }

            for (int i = 0; i < vcComponents.Length; ++i)
            {
                VertexColor child = vcComponents[i];
                float pausedMultiplier = 1.0f;

                PausedTransparency pausedTransparency = child.GetComponent<PausedTransparency>();
                if (pausedTransparency)
                {
                    pausedMultiplier = pausedTransparency.Transparency;
                }

                var startColor = child.VertColor;
                var endColor = child.VertColor;
                endColor.a = trans * pausedMultiplier;
                LeanTween.value(child.gameObject, startColor, endColor, MenuManager.Instance.StackMoveDuration).setEase(LeanTweenType.linear).setOnComplete(fadeCompletedFn).setOnUpdate(delegate(Color newColor) { child.VertColor = newColor; });
            }
        }
    }
    
    /// <summary>
    /// Depth-first walk that sets the temporary offset on this transform and on every descendant
    /// that has the component.
    /// </summary>
    protected static void SetRenderQueueTemporaryOffset(Transform t, int tempQueueOffset)
    {
        RenderQueueOffeset rqo = t.GetComponent<RenderQueueOffeset>();
        if (rqo != null)
        {
            rqo.TemporaryOffset = tempQueueOffset;
        }

        for (int i = 0; i < t.childCount; ++i)
        {
            SetRenderQueueTemporaryOffset(t.GetChild(i), tempQueueOffset);
        }
    }

    public virtual void Load()
    {
    }

    public virtual void EnterScreenComplete()
    {
    }

    /// <summary>
    /// LeaveScreen calls this. It saves alphas for MoveToDepth to scale by and pauses the entry
    /// animations.
    /// </summary>
    public virtual void Pause()
    {
        TextMeshPro[] tmpComponents = this.GetComponentsInChildren<TextMeshPro>(true);

        foreach (TextMeshPro tmp in tmpComponents)
        {
            // Only alphas not equal to 1 are recorded, for MoveToDepth to scale by.
            float paused = tmp.color.a;
            if (paused != 1)
            {
                var pausedTransparency = tmp.gameObject.AddComponent<PausedTransparency>();
                pausedTransparency.Transparency = paused;
            }
        }

        VertexColor[] vcComponents = this.GetComponentsInChildren<VertexColor>(true);

        foreach (VertexColor vc in vcComponents)
        {
            float paused = vc.VertColor.a;
            if (paused != 1)
            {
                var pausedTransparency = vc.gameObject.AddComponent<PausedTransparency>();
                pausedTransparency.Transparency = paused;
            }
        }

        // Paused entry animations include those on inactive children.
        MenuAnimateInBase[] components = this.GetComponentsInChildren<MenuAnimateInBase>(true);

        foreach (var item in components)
        {
            item.Pause();
        }
    }

    public virtual void Resume()
    {
        // Removing the records makes later fades use a full multiplier of 1 again. Unity carries
        // out Destroy after the current update loop.
        PausedTransparency[] components = this.GetComponentsInChildren<PausedTransparency>(true);

        for (int i = 0; i < components.Length; i++)
        {
            Destroy(components[i]);
        }

        MenuAnimateInBase[] animations = this.GetComponentsInChildren<MenuAnimateInBase>(true);

        foreach (var item in animations)
        {
            item.Resume();
        }
    }

    public virtual void SetupSelection()
    {
        // CrosshairOccluders may be null, in which case there is nothing to enable.
        if (this.CrosshairOccluders != null)
        {
            for (int i = 0; i < this.CrosshairOccluders.Length; i++)
            {
                this.CrosshairOccluders[i].gameObject.SetActive(true);
            }
        }

        // From this point on, Update handles input.
        this.selectionActive = true;
    }

    public virtual void ReleaseSelection()
    {
        // Only the immediate child areas of the current root are deactivated, so this must run
        // while the intended root is still set.
        if (KTInputManager.Instance.RootSelectable != null)
        {
            KTInputManager.Instance.RootSelectable.DeactivateImmediateChildSelectableAreas();
        }

        if (this.CrosshairOccluders != null)
        {
            for (int i = 0; i < this.CrosshairOccluders.Length; i++)
            {
                this.CrosshairOccluders[i].gameObject.SetActive(false);
            }
        }
        this.selectionActive = false;
    }

    protected virtual void Update()
    {
        // Escape pushes the dossier menu on top, but only while selection is active and
        // AllowDossierMenu is set.
        if (this.selectionActive && this.AllowDossierMenu && Input.GetKeyDown(KeyCode.Escape))
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.DossierMenuScreen, MenuManager.TransitionType.Push);
        }    
    }

    /// <summary>
    /// Hook that LeaveScreen runs just before the screen is marked destroyed.
    /// </summary>
    protected virtual void Cleanup()
    { 
    }
}
