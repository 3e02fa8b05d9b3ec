/*
 * Shows a background and four direction arrows by fading each material's alpha a little every
 * frame toward zero or FullAlpha. Other code sets Visible and Direction, and Update reads them
 * every frame. While the HUD is visible, the background and the matching arrow brighten and the
 * other three dim. When it is hidden, everything dims. Start zeroes every alpha at once, so the
 * HUD begins invisible instead of fading out.
 */
using BombGame;

using UnityEngine;

public class FourWayDirectionHUD : MonoBehaviour {

    public GameObject Background;
    public GameObject UpIndicator;
    public GameObject DownIndicator;
    public GameObject LeftIndicator;
    public GameObject RightIndicator;
    
    public bool Visible { get; set; }
    public Direction Direction { get; set; }
    
    // Speed in alpha per second
    public float FadeSpeed = 1.0f;

    // Max alpha when visible
    public float FullAlpha = 0.75f;
    
    /// <summary>
    /// The non-animated fades set alpha straight to zero, so nothing shows on the first frame.
    /// </summary>
    void Start() {
        FadeOutRenderer(Background.renderer, false);
        FadeOutRenderer(UpIndicator.renderer, false);
        FadeOutRenderer(DownIndicator.renderer, false);
        FadeOutRenderer(LeftIndicator.renderer, false);
        FadeOutRenderer(RightIndicator.renderer, false);
    }

    private void Update() {

        if (Visible) {
            FadeInRenderer(Background.renderer, true);
            // A Direction value that matches none of these four cases leaves every arrow at its
            // current alpha, while the background still fades in.
            switch (Direction) {
            case Direction.Up:
                FadeInRenderer(UpIndicator.renderer, true);
                FadeOutRenderer(DownIndicator.renderer, true);
                FadeOutRenderer(LeftIndicator.renderer, true);
                FadeOutRenderer(RightIndicator.renderer, true);
                break;
            case Direction.Down:
                FadeOutRenderer(UpIndicator.renderer, true);
                FadeInRenderer(DownIndicator.renderer, true);
                FadeOutRenderer(LeftIndicator.renderer, true);
                FadeOutRenderer(RightIndicator.renderer, true);
                break;
            case Direction.Left:
                FadeOutRenderer(UpIndicator.renderer, true);
                FadeOutRenderer(DownIndicator.renderer, true);
                FadeInRenderer(LeftIndicator.renderer, true);
                FadeOutRenderer(RightIndicator.renderer, true);
                break;
            case Direction.Right:
                FadeOutRenderer(UpIndicator.renderer, true);
                FadeOutRenderer(DownIndicator.renderer, true);
                FadeOutRenderer(LeftIndicator.renderer, true);
                FadeInRenderer(RightIndicator.renderer, true);
                break;
            }
        } else {
            FadeOutRenderer(Background.renderer, true);
            FadeOutRenderer(UpIndicator.renderer, true);
            FadeOutRenderer(DownIndicator.renderer, true);
            FadeOutRenderer(LeftIndicator.renderer, true);
            FadeOutRenderer(RightIndicator.renderer, true);
        }

    }

    /// <summary>
    /// Lowers alpha by FadeSpeed per second and clamps it at zero. For example, FadeSpeed 1 and a
    /// 0.02 s frame take 0.75 to 0.73. A material that is already transparent is not written again.
    /// </summary>
    protected void FadeOutRenderer(Renderer theRenderer, bool animate = true) {
        Color color = theRenderer.material.color;
        if (color.a > 0) {
            if (animate) {
                color.a -= FadeSpeed * Time.deltaTime;
                if (color.a < 0) {
                    color.a = 0;
                }
            } else {
                color.a = 0;
            }
            theRenderer.material.color = color;
        }
    }

    /// <summary>
    /// Mirrors FadeOutRenderer by raising alpha toward FullAlpha and clamping there. From zero at
    /// FadeSpeed 1, the default of 0.75 is reached after 0.75 seconds.
    /// </summary>
    protected void FadeInRenderer(Renderer theRenderer, bool animate = true) {
        Color color = theRenderer.material.color;
        if (color.a < FullAlpha) {
            if (animate) {
                color.a += FadeSpeed * Time.deltaTime;
                if (color.a > FullAlpha) {
                    color.a = FullAlpha;
                }
            } else {
                color.a = FullAlpha;
            }
            theRenderer.material.color = color;
        }
    }
}
