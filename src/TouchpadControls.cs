using System;
using InControl;
using UnityEngine;

/// <summary>
/// Turns the touchpad and back button of the active InControl device into events: tap down and up,
/// a swipe once a touch has travelled far enough, and a short press or a charging long press of
/// back. The events fire whatever control type is active; the listeners decide.
/// </summary>
public class TouchpadControls : MonoBehaviour
{
    public Action OnTapDown;
    public Action OnTapUp;
    public Action OnSwipeLeft;
    public Action OnSwipeRight;
    public Action OnSwipeUp;
    public Action OnSwipeDown;
    public Action OnBackShortPress;
    /// <summary>
    /// Raised every frame of a long press with how far it has charged, from 0 to 1.
    /// </summary>
    public Action<float> OnBackLongPressCharging;
    /// <summary>
    /// Raised when a long press finishes charging, or is let go before it does.
    /// </summary>
    public Action OnBackLongPressChargeEnd;

    /// <summary>
    /// Travel of the touchpad axes, summed over a stroke, that makes a swipe.
    /// </summary>
    protected const float SWIPE_THRESHOLD = 0.5f;
    /// <summary>
    /// Back let go before this is a short press; held longer, the long press starts charging.
    /// </summary>
    protected const float SHORT_PRESS_TIME = 0.25f;
    /// <summary>
    /// Back held this long completes the long press.
    /// </summary>
    protected const float LONG_PRESS_TIME = 1.5f;

    protected Vector2 swipeTravel;
    protected bool swipeDone;
    protected float backPressStartTime;
    protected bool backCharging;
    protected bool backLongPressDone;

    protected void Update()
    {
        InputDevice device = InputManager.ActiveDevice;

        HandleTap(device.GetControl(InputControlType.TouchPadTap));
        HandleSwipe(device.GetControl(InputControlType.TouchPadXAxis).Value, device.GetControl(InputControlType.TouchPadYAxis).Value);
        HandleBack(device.GetControl(InputControlType.Back));
    }

    protected void HandleTap(InputControl tap)
    {
        if (tap.WasPressed && OnTapDown != null)
        {
            OnTapDown();
        }
        if (tap.WasReleased && OnTapUp != null)
        {
            OnTapUp();
        }
    }

    /// <summary>
    /// A stroke lasts while either axis moves; it gives at most one swipe, along its larger axis.
    /// </summary>
    protected void HandleSwipe(float x, float y)
    {
        if (x == 0 && y == 0)
        {
            swipeTravel = Vector2.zero;
            swipeDone = false;
            return;
        }

        swipeTravel += new Vector2(x, y);
        if (swipeDone)
        {
            return;
        }

        Action swipe = null;
        if (Mathf.Abs(swipeTravel.x) >= Mathf.Abs(swipeTravel.y))
        {
            if (swipeTravel.x >= SWIPE_THRESHOLD)
            {
                swipe = OnSwipeRight;
                swipeDone = true;
            }
            else if (swipeTravel.x <= -SWIPE_THRESHOLD)
            {
                swipe = OnSwipeLeft;
                swipeDone = true;
            }
        }
        else
        {
            if (swipeTravel.y >= SWIPE_THRESHOLD)
            {
                swipe = OnSwipeUp;
                swipeDone = true;
            }
            else if (swipeTravel.y <= -SWIPE_THRESHOLD)
            {
                swipe = OnSwipeDown;
                swipeDone = true;
            }
        }

        if (swipe != null)
        {
            swipe();
        }
    }

    protected void HandleBack(InputControl back)
    {
        if (back.WasPressed)
        {
            backPressStartTime = Time.time;
            backCharging = false;
            backLongPressDone = false;
        }

        if (back.IsPressed && !backLongPressDone)
        {
            float heldTime = Time.time - backPressStartTime;
            if (heldTime >= SHORT_PRESS_TIME)
            {
                backCharging = true;
                float percentage = Mathf.Clamp01(heldTime / LONG_PRESS_TIME);
                if (OnBackLongPressCharging != null)
                {
                    OnBackLongPressCharging(percentage);
                }

                if (percentage >= 1f)
                {
                    backLongPressDone = true;
                    backCharging = false;
                    if (OnBackLongPressChargeEnd != null)
                    {
                        OnBackLongPressChargeEnd();
                    }
                }
            }
        }

        if (back.WasReleased)
        {
            if (backCharging)
            {
                // Let go before the charge completed.
                backCharging = false;
                if (OnBackLongPressChargeEnd != null)
                {
                    OnBackLongPressChargeEnd();
                }
            }
            else if (!backLongPressDone && OnBackShortPress != null)
            {
                OnBackShortPress();
            }
        }
    }
}
