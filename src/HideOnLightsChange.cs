/*
 * Shows or hides this object's renderer according to the room lighting, listening to the static
 * lights-off and lights-on events while enabled. When ShowOnLightsOn is true, the renderer shows
 * with the lights on and hides with them off. When it is false, that is reversed.
 */
using UnityEngine;

using log4net;
using Events;

public class HideOnLightsChange : MonoBehaviour {

    protected static ILog logger = LogManager.GetLogger(typeof(HideOnLightsChange));

    [Tooltip("If true, disables renderer when the lights turn off, otherwise disables renderer when the lights turn on.")]
    public bool ShowOnLightsOn = true;

    #region Unity Lifecycle

    protected virtual void OnEnable() {
        EnvironmentEvents.OnLightsOff += LightsOff;
        EnvironmentEvents.OnLightsOn += LightsOn;

        // Since we might enable this after the trigger state has been set, set the state of the object
        // based on the current light state if available.
        if (SceneManager.Instance != null) {
            // Each lookup is null-checked. With no current room or LightmapRoom, the renderer
            // keeps its state until the next event.
            Room room = SceneManager.Instance.CurrentRoom;
            if (room != null) {
                LightmapRoom lmr = room.GetComponent<LightmapRoom>();
                if (lmr != null) {
                    if (lmr.LightsOn) {
                        LightsOn(true);
                    } else {
                        LightsOff(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unsubscribing here stops the static events from calling into a disabled or destroyed object.
    /// </summary>
    protected virtual void OnDisable() {
        EnvironmentEvents.OnLightsOff -= LightsOff;
        EnvironmentEvents.OnLightsOn -= LightsOn;
    }

    #endregion

    #region Private Methods

    void LightsOff(bool initialState) {
        // Without a renderer, only an error is logged.
        if (renderer != null) {
            renderer.enabled = !ShowOnLightsOn;
        } else {
            logger.Error("No renderer found for HideOnLightsOff script. A renderer is required.");
        }
    }

    void LightsOn(bool initialState) {
        if (renderer != null) {
            renderer.enabled = ShowOnLightsOn;
        } else {
            logger.Error("No renderer found for HideOnLightsOff script. A renderer is required.");
        }
    }

    #endregion
}
