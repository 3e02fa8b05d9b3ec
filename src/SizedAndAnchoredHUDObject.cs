/*
 * Keeps a HUD object scaled and pinned to a screen edge or the centre. On Start and on each
 * resolution change reported by the platform utility, it sets a uniform scale and then places the
 * object from its anchors. Vertical positions run from -0.5 to 0.5, and the horizontal range
 * widens with the aspect ratio, using ExtraWidth.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class SizedAndAnchoredHUDObject : MonoBehaviour
{
    public HorizAnchor HorizontalAnchor;
    public VertAnchor VerticalAnchor;
    protected AbstractPlatformUtil abstractPlatformUtil;

    public enum HorizAnchor
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public enum VertAnchor
    {
        Top = 0,
        Middle = 1,
        Bottom = 2
    }

    /// <summary>
    /// How far the screen's width exceeds its height, measured in heights. At 1920x1080 this is
    /// 840/1080, about 0.78, so each side extends about 0.39 beyond ±0.5. It is negative on screens
    /// taller than they are wide.
    /// </summary>
    protected float ExtraWidth(int screenWidth, int screenHeight)
    {
        return (float)(screenWidth - screenHeight) / (float)screenHeight;
    }

    protected virtual void Start()
    {
        // Scale runs first because Position reads localScale.
        Scale(Screen.width, Screen.height);
        Position(Screen.width, Screen.height);

        AbstractPlatformUtil.Instance.OnResolutionChange += OnResolutionChange;
        abstractPlatformUtil = AbstractPlatformUtil.Instance;
    }

    protected virtual void OnDestroy()
    {
        // The stored instance is assigned only after subscribing in Start, so it is present only
        // when there is a subscription to remove.
        if (abstractPlatformUtil != null)
        {
            abstractPlatformUtil.OnResolutionChange -= OnResolutionChange;
        }
    }

    protected virtual void OnResolutionChange(int newScreenWidth, int newScreenHeight, bool fullScreen)
    {
        Scale(newScreenWidth, newScreenHeight);
        Position(newScreenWidth, newScreenHeight);
    }

    protected virtual void Scale(int screenWidth, int screenHeight)
    {
        transform.localScale = new Vector3(MouseControls.SCREEN_BOUNDARY_PERCENT, MouseControls.SCREEN_BOUNDARY_PERCENT, MouseControls.SCREEN_BOUNDARY_PERCENT);
    }

    protected virtual void Position(int screenWidth, int screenHeight)
    {
        Vector3 transformPosition = transform.localPosition;
        switch (VerticalAnchor)
        {
            case VertAnchor.Top:
                // Half the scale is subtracted so the object's edge, not its centre, touches the
                // screen edge.
                transformPosition.y = 0.5f - transform.localScale.y / 2;
                break;
            case VertAnchor.Middle:
                transformPosition.y = 0;
                break;
            case VertAnchor.Bottom:
                transformPosition.y = -0.5f + transform.localScale.y / 2;
                break;
            default:
                break;
        }
        switch (HorizontalAnchor)
        {
            case HorizAnchor.Left:
                // Half the y scale stands in for half the width, since Scale sets all three axes
                // equal. The anchor edge moves out by half of ExtraWidth.
                transformPosition.x = -0.5f + (transform.localScale.y / 2) - ExtraWidth(screenWidth, screenHeight) / 2;
                break;
            case HorizAnchor.Center:
                transformPosition.x = 0;
                break;
            case HorizAnchor.Right:
                transformPosition.x = 0.5f - (transform.localScale.y / 2) + ExtraWidth(screenWidth, screenHeight) / 2;
                break;
        }
        transform.localPosition = transformPosition;
    }
}
