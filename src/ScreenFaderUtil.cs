using System;
using UnityEngine;

/// <summary>
/// Fades the view to or from a colour over game time, through the ScreenFader on each camera. The
/// instance lives on its own object that survives scene loads and is made on first use; a camera
/// of a newly loaded scene starts unfaded.
/// </summary>
public class ScreenFaderUtil : MonoBehaviour
{
    protected static ScreenFaderUtil instance;

    public static ScreenFaderUtil Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("ScreenFaderUtil");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ScreenFaderUtil>();
            }
            return instance;
        }
    }

    /// <summary>
    /// The colour the faders were last given.
    /// </summary>
    public Color CurrentColor { get; protected set; }

    public bool IsFading { get; protected set; }

    protected Color fromColor;
    protected Color toColor;
    protected float duration;
    protected float elapsed;
    protected bool fadeOut;
    protected Action onComplete;

    /// <summary>
    /// Starts a fade from one colour to another, replacing any fade still running (whose callback
    /// is then not called). At the end a fade out keeps the view covered in its end colour, while
    /// a fade in takes the overlay away; then onComplete is called.
    /// </summary>
    public void Fade(Color from, Color to, float seconds, bool fadeOut, Action onComplete)
    {
        fromColor = from;
        toColor = to;
        duration = seconds;
        elapsed = 0f;
        this.fadeOut = fadeOut;
        this.onComplete = onComplete;

        IsFading = true;
        SetFaderColor(from);
    }

    protected void Update()
    {
        if (!IsFading)
        {
            return;
        }

        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        SetFaderColor(Color.Lerp(fromColor, toColor, t));

        if (t >= 1f)
        {
            IsFading = false;
            if (!fadeOut)
            {
                SetFaderColor(new Color(toColor.r, toColor.g, toColor.b, 0f));
            }

            // Cleared first, so the callback may start the next fade.
            Action callback = onComplete;
            onComplete = null;
            if (callback != null)
            {
                callback();
            }
        }
    }

    protected void SetFaderColor(Color color)
    {
        CurrentColor = color;
        foreach (ScreenFader fader in FindObjectsOfType<ScreenFader>())
        {
            fader.FadeColor = color;
        }
    }
}
