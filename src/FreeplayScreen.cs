/*
 * Shows a description of the highlighted freeplay setting and lights the matching LED. Setting
 * CurrentState stores the value and redraws at once. Awake draws the starting None state, which
 * leaves the text empty and all LEDs off.
 */
using UnityEngine;
using Events;

public class FreeplayScreen : MonoBehaviour {

    public TMPro.TextMeshPro ScreenText;

    public LED TimeLED;
    public LED ModuleCountLED;
    public LED NeedyLED;
    public LED HardcoreLED;

    public enum State {
        None,
        Time,
        Modules,
        Needy,
        Hardcore
    }

    /// <summary>
    /// Backing field; assign it through CurrentState so the display updates.
    /// </summary>
    protected State currentState;
    public State CurrentState {
        get { return currentState; }
        set { 
            currentState = value;
            UpdateText();
        }
    }

    #region Unity Lifecycle

    protected void Awake() {
        UpdateText();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// All four LEDs go off first, so at most one is lit after the switch. None, and any value
    /// outside the enum through the default label, blank the text.
    /// </summary>
    protected void UpdateText() {
        // Clear LEDs before writing text
        TimeLED.SetState(false);
        ModuleCountLED.SetState(false);
        HardcoreLED.SetState(false);
        NeedyLED.SetState(false);

        switch (currentState) {
            case State.Time:
                ScreenText.text = ("TIME:\n\nTime before the\nbomb explodes");
                TimeLED.SetState(true);
                break;
            case State.Modules:
                ScreenText.text = ("MODULES:\n\nNumber of modules\non the bomb");
                ModuleCountLED.SetState(true);
                break;
            case State.Needy:
                ScreenText.text = ("NEEDY MODULES:\n\nNeedy modules\ncannot be disarmed,\nbut pose a\nrecurrent hazard");
                NeedyLED.SetState(true);
                break;
            case State.Hardcore:
                ScreenText.text = ("HARDCORE MODE:\n\nFirst strike will\ntrigger explosion");
                HardcoreLED.SetState(true);
                break;
            default:
            case State.None:
                ScreenText.text = (string.Empty);
                break;
        }
    }

    #endregion
}
