/*
 * Plays a one-shot ping: LeanTween scales the object from zero to MaxScale and fades its vertex
 * colour from opaque white to transparent. Each tween waits the caller's delay plus its own delay.
 * The renderer is on only while the ping plays, and a Ping call during a running ping is ignored.
 */
using UnityEngine;

[RequireComponent(typeof(VertexColor))]
public class VisualPing : MonoBehaviour
{
    public Vector3 MaxScale;

    public float ScaleDuration;
    public float ScaleDelay;
    public LeanTweenType ScaleTweenType;
    
    public float FadeDuration;
    public float FadeDelay;
    public LeanTweenType FadeTweenType;

    protected VertexColor vertexColour;

    protected LTDescr scaleAnim;
    protected LTDescr fadeAnim;

    /// <summary>
    /// Set while a ping runs. It clears only after both tweens report completion.
    /// </summary>
    protected bool isPlaying;

    protected void Awake()
    {
        vertexColour = GetComponent<VertexColor>();
        renderer.enabled = false;
    }

    public void Ping(float baseDelay)
    {
        if (!isPlaying)
        {
            isPlaying = true;
            int totalAnimationCount = 2;
            // Shared count for both tweens. If the scale finishes first the count becomes 1 and
            // nothing happens; when the fade finishes it reaches 2, and the renderer is hidden and
            // the state reset.
            int animationCompleteCount = 0;

            System.Action onComplete = delegate
            {
                ++animationCompleteCount;
                if (animationCompleteCount >= totalAnimationCount)
                {
                    renderer.enabled = false;
                    scaleAnim = null;
                    fadeAnim = null;
                    isPlaying = false;
                }
            };

            renderer.enabled = true;

            // The object is enabled at zero scale and full white, so it shows nothing until the
            // scale delay has passed.
            transform.localScale = Vector3.zero;
            scaleAnim = LeanTween.scale(gameObject, MaxScale, ScaleDuration).setDelay(baseDelay + ScaleDelay).setEase(ScaleTweenType).setOnComplete(onComplete);

            vertexColour.VertColor = Color.white;
            fadeAnim = LeanTween.value(gameObject, Color.white, new Color(1f, 1f, 1f, 0f), FadeDuration).setDelay(baseDelay + FadeDelay).setEase(FadeTweenType).setOnComplete(onComplete).setOnUpdateColor(delegate(Color newColor)
            {
                vertexColour.VertColor = newColor;
            });
        }
    }
}
