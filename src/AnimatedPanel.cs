using UnityEngine;

/// <summary>
/// One panel of the game overview. MoveToPosition turns it about its local X axis, from its
/// authored rotation, and fades its children (through ChildTransparency) in one tween.
/// </summary>
[RequireComponent(typeof(ChildTransparency))]
public class AnimatedPanel : MonoBehaviour
{
    public float MoveDuration = 0.5f;
    public LeanTweenType TweenType = LeanTweenType.easeInOutQuad;

    protected ChildTransparency childTransparency;
    protected Quaternion baseRotation;
    protected float currentRotation;
    /// <summary>
    /// Panels start hidden, so the first move fades in from zero.
    /// </summary>
    protected float currentOpacity;
    protected LTDescr tween;

    protected void Awake()
    {
        this.childTransparency = GetComponent<ChildTransparency>();
        this.baseRotation = this.transform.localRotation;
    }

    /// <summary>
    /// A move during a move starts from wherever the panel is.
    /// </summary>
    public void MoveToPosition(float rotation, float opacity)
    {
        this.Cleanup();

        float startRotation = this.currentRotation;
        float startOpacity = this.currentOpacity;

        this.tween = LeanTween.value(this.gameObject, 0f, 1f, this.MoveDuration).setEase(this.TweenType).setOnUpdate((float t) => {
            this.currentRotation = Mathf.LerpUnclamped(startRotation, rotation, t);
            this.currentOpacity = Mathf.Clamp01(Mathf.LerpUnclamped(startOpacity, opacity, t));
            this.transform.localRotation = this.baseRotation * Quaternion.AngleAxis(this.currentRotation, Vector3.right);
            this.childTransparency.Transparency = this.currentOpacity;
        }).setOnComplete(() => {
            this.tween = null;
        });
    }

    public void Pause()
    {
        if (this.tween != null)
        {
            this.tween.pause();
        }
    }

    public void Resume()
    {
        if (this.tween != null)
        {
            this.tween.resume();
        }
    }

    /// <summary>
    /// Stops the running move where it is.
    /// </summary>
    public void Cleanup()
    {
        if (this.tween != null)
        {
            this.tween.cancel();
            this.tween = null;
        }
    }
}
