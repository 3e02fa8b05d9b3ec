/*
 * A debug tool for tuning the scene's ambient light from a game controller. Action4 toggles the
 * tool on, which captures the current ambient colour as the base and resets the multiplier to 1.
 * Holding a right bumper or trigger raises the multiplier by 0.01 per frame, and holding a left
 * one lowers it. While the tool is on, each frame writes base times multiplier back to the ambient
 * light and shows the result as text.
 */
using UnityEngine;

using InControl;
using TMPro;

public class AmbientLightTest : MonoBehaviour
{
    protected bool thisIsEnabled = false;
    protected TextMeshPro text;

    protected Color baseColor = Color.white;
    /// <summary>
    /// Colour times float scales alpha too; for example, base (0.5, 0.5, 0.5, 1) times 1.2 gives
    /// (0.6, 0.6, 0.6, 1.2).
    /// </summary>
    protected Color currentColour { get { return this.baseColor * this.currentValue; } }
    /// <summary>
    /// Not clamped, so holding a left input can drive it below zero, and it keeps changing even
    /// while the tool is off.
    /// </summary>
    protected float currentValue = 1;

    public void Awake()
    {
        this.text = this.GetComponent<TextMeshPro>();
    }

    public void Update()
    {
        if(InputManager.ActiveDevice != null && InputManager.ActiveDevice.Action4.WasPressed)
        {
            this.thisIsEnabled = !this.thisIsEnabled;
            if(this.thisIsEnabled)
            {
                baseColor = RenderSettings.ambientLight;
                currentValue = 1;
            }
        }

        if(InputManager.ActiveDevice != null)
        {
            if (InputManager.ActiveDevice.RightBumper.IsPressed || InputManager.ActiveDevice.RightTrigger.IsPressed)
            {
                currentValue += 0.01f;
            }
        }

        if (InputManager.ActiveDevice != null)
        {
            if (InputManager.ActiveDevice.LeftBumper.IsPressed || InputManager.ActiveDevice.LeftTrigger.IsPressed)
            {
                currentValue -= 0.01f;
            }
        }

        // Turning the tool off only stops these writes, so the last colour written stays in
        // RenderSettings.
        if (thisIsEnabled)
        {
            RenderSettings.ambientLight = this.currentColour;
            // The Color32 conversion clamps each channel to 0..255 for display.
            this.text.text = ((Color32)this.currentColour).ToString();
        }
    }
}
