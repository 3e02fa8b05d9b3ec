/*
 * Places a HUD element at one of nine anchor points in a local space where the screen height spans
 * one unit, from -0.5 to 0.5, and moves it again whenever the platform util raises
 * OnResolutionChange. Start positions it from the current screen size and then subscribes.
 * OnDestroy unsubscribes only if Start got as far as storing the instance.
 */
using UnityEngine;
using Assets.Scripts.Platform;

public class AnchoredHUDObject : MonoBehaviour
{
    public VertAnchor VerticalAnchor;
    public HorizAnchor HorizontalAnchor;

    public enum VertAnchor { Top, Middle, Bottom };
    public enum HorizAnchor { Left, Center, Right };

    protected AbstractPlatformUtil abstractPlatformUtil;

    /// <summary>
    /// Gives how much wider than tall the screen is, in height units; half of it extends the 0.5
    /// edge out to the real side edge. For 1920x1080 it is 840/1080 ≈ 0.778, so Left anchors at x ≈
    /// -0.889. The division is in float, so a height of zero gives Infinity or NaN rather than an
    /// exception.
    /// </summary>
    protected float ExtraWidth(int screenWidth, int screenHeight)
    {
        return (float)(screenWidth - screenHeight) / (float)screenHeight;
    }

    protected virtual void Start()
    {
        Position(Screen.width, Screen.height);
        AbstractPlatformUtil.Instance.OnResolutionChange += OnResolutionChange;
        abstractPlatformUtil = AbstractPlatformUtil.Instance;
    }

    protected virtual void OnDestroy()
    {
        if (abstractPlatformUtil != null)
            abstractPlatformUtil.OnResolutionChange -= OnResolutionChange;
    }

    protected void OnResolutionChange(int newScreenWidth, int newScreenHeight, bool fullScreen)
    {
        Position(newScreenWidth, newScreenHeight);
    }

    protected virtual void Position(int screenWidth, int screenHeight)
    {
        // Only x and y are set; z is kept from the current local position.
        Vector3 temp = transform.localPosition;

        switch (VerticalAnchor)
        {
            case VertAnchor.Top:
                temp.y = 0.5f;
                break;
            case VertAnchor.Middle:
                temp.y = 0.0f;
                break;
            case VertAnchor.Bottom:
                temp.y = -0.5f;
                break;
        }

        switch (HorizontalAnchor)
        {
            case HorizAnchor.Left:
                temp.x = -0.5f - ExtraWidth(screenWidth, screenHeight) / 2f;
                break;
            case HorizAnchor.Center:
                temp.x = 0f;
                break;
            case HorizAnchor.Right:
                temp.x = 0.5f + ExtraWidth(screenWidth, screenHeight) / 2f;
                break;
        }

        transform.localPosition = temp;
    }
}
