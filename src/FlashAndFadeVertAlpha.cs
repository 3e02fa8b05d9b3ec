using UnityEngine;

/// <summary>
/// Flashes the vertex colour alpha to full, then fades it back to zero. Hidden (alpha 0) until
/// flashed.
/// </summary>
[RequireComponent(typeof(VertexColor))]
public class FlashAndFadeVertAlpha : MonoBehaviour
{
    public float FadeDelay = 0.25f;
    public float FadeDuration = 0.75f;
    public LeanTweenType FadeTweenType = LeanTweenType.easeInQuad;

    protected VertexColor vertexColor;
    protected LTDescr fadeTween;

    protected void Awake()
    {
        this.vertexColor = GetComponent<VertexColor>();
        this.SetAlpha(0f);
    }

    /// <summary>
    /// A flash during a fade starts over from full.
    /// </summary>
    public void Flash()
    {
        this.Cancel();

        this.SetAlpha(1f);
        this.fadeTween = LeanTween.value(this.gameObject, this.SetAlpha, 1f, 0f, this.FadeDuration).setDelay(this.FadeDelay).setEase(this.FadeTweenType).setOnComplete(() => {
            this.fadeTween = null;
        });
    }

    /// <summary>
    /// Stops any fade and hides at once.
    /// </summary>
    public void Cancel()
    {
        if (this.fadeTween != null)
        {
            this.fadeTween.cancel();
            this.fadeTween = null;
        }

        this.SetAlpha(0f);
    }

    public void Pause()
    {
        if (this.fadeTween != null)
        {
            this.fadeTween.pause();
        }
    }

    public void Resume()
    {
        if (this.fadeTween != null)
        {
            this.fadeTween.resume();
        }
    }

    protected void SetAlpha(float alpha)
    {
        Color color = this.vertexColor.VertColor;
        color.a = alpha;
        this.vertexColor.VertColor = color;
    }
}
