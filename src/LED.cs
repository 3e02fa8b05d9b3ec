/*
 * Two-object indicator light: SetState activates either the on object or the off object.
 */
using UnityEngine;

public class LED : MonoBehaviour {

    public bool State { get; protected set; }
    public GameObject LEDOn;
    public GameObject LEDOff;

    #region Public API

    /// <summary>
    /// State follows the light shown.
    /// </summary>
    public void SetState(bool isEnabled) {
        State = isEnabled;
        LEDOff.SetActive(!isEnabled);
        LEDOn.SetActive(isEnabled);
    }

    #endregion 
}
