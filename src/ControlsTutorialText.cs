/*
 * Shows the instruction text for the tutorial screen's current state. Each LateUpdate it reads
 * Screen.CurrentState, fades in the text meshes that belong to that state and fades out all
 * others. Alpha changes linearly over time, and a mesh's GameObject is switched off once its alpha
 * reaches zero. Pause stops all fading where it is, and Awake starts every mesh invisible.
 */
using UnityEngine;

/// <summary>
/// The text mesh objects need:
/// + <see cref="VertexColor"/> script.
/// + <see cref="MeshRenderer"/> outline material unlit.
/// </summary>
public class ControlsTutorialText : MonoBehaviour
{
    public ControlsTutorialScreen Screen;

    public VisualPing VisualPing;

    public TextMesh SelectBombText;
    public TextMesh SelectBombYellowText;

    public TextMesh CutWireText;
    public TextMesh CutWireYellowText;
    public TextMesh CutWireBlueText;

    public TextMesh SelectNewBombText;
    public TextMesh SelectNewBombYellowText;

    public TextMesh SelectNewBombAText;
    public TextMesh SelectNewBombBText;

    public TextMesh PressButtonText;
    public TextMesh PressButtonYellowText;

    public TextMesh PressButtonDeselectWiresText;
    public TextMesh PressButtonDeselectWiresYellowText;

    public TextMesh RotateText;
    public TextMesh RotateYellowText;

    public TextMesh DeselectAndFinishText;
    public TextMesh DeselectAndFinishYellowText;

    public float TextFadeInDuration = 0.75f;
    public float TextFadeOutDuration = 0.2f;

    protected bool paused = false;
    /// <summary>
    /// Last state read from the screen; Waiting and Idle match none of the branches below, so every
    /// text fades out.
    /// </summary>
    protected ControlsTutorialScreen.State currentState;

    protected void Awake()
    {
        // Sets alpha to 0, which also deactivates each mesh, so no text shows before the first
        // state arrives.
        SetTextInvisible(SelectBombText);
        SetTextInvisible(SelectBombYellowText);

        SetTextInvisible(CutWireText);
        SetTextInvisible(CutWireYellowText);
        SetTextInvisible(CutWireBlueText);

        SetTextInvisible(SelectNewBombText);
        SetTextInvisible(SelectNewBombYellowText);

        SetTextInvisible(SelectNewBombAText);
        SetTextInvisible(SelectNewBombBText);

        SetTextInvisible(PressButtonText);
        SetTextInvisible(PressButtonYellowText);

        SetTextInvisible(PressButtonDeselectWiresText);
        SetTextInvisible(PressButtonDeselectWiresYellowText);

        SetTextInvisible(RotateText);
        SetTextInvisible(RotateYellowText);

        SetTextInvisible(DeselectAndFinishText);
        SetTextInvisible(DeselectAndFinishYellowText);
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    protected void LateUpdate()
    {
        if (!paused)
        {
            // The screen's state is the only input; all fading below follows this value.
            if (currentState != Screen.CurrentState)
            {
                currentState = Screen.CurrentState;
            }

            // SelectBomb
            if (currentState == ControlsTutorialScreen.State.SelectBomb)
            {
                FadeInText(SelectBombText);
                FadeInText(SelectBombYellowText);
            }
            else
            {
                FadeOutText(SelectBombText);
                FadeOutText(SelectBombYellowText);
            }

            // CutWire
            if (currentState == ControlsTutorialScreen.State.CutWire || currentState == ControlsTutorialScreen.State.PlacingNewBomb)
            {
                FadeInText(CutWireText);
                FadeInText(CutWireYellowText);
                FadeInText(CutWireBlueText);
            }
            else
            {
                FadeOutText(CutWireText);
                FadeOutText(CutWireYellowText);
                FadeOutText(CutWireBlueText);
            }

            // SelectNewBomb
            if (currentState == ControlsTutorialScreen.State.SelectNewBombA || currentState == ControlsTutorialScreen.State.SelectNewBombB)
            {
                FadeInText(SelectNewBombText);
                FadeInText(SelectNewBombYellowText);
            }
            else
            {
                FadeOutText(SelectNewBombText);
                FadeOutText(SelectNewBombYellowText);
            }

            // SelectNewBombA
            if (currentState == ControlsTutorialScreen.State.SelectNewBombA)
            {
                FadeInText(SelectNewBombAText);
            }
            else
            {
                FadeOutText(SelectNewBombAText);
            }

            // SelectNewBombB
            if (currentState == ControlsTutorialScreen.State.SelectNewBombB)
            {
                FadeInText(SelectNewBombBText);
            }
            else
            {
                FadeOutText(SelectNewBombBText);
            }

            // PressButton
            if (currentState == ControlsTutorialScreen.State.PressButton)
            {
                FadeInText(PressButtonText);
                FadeInText(PressButtonYellowText);
            }
            else
            {
                FadeOutText(PressButtonText);
                FadeOutText(PressButtonYellowText);
            }

            // PressButtonDeselectWires
            if (currentState == ControlsTutorialScreen.State.PressButtonDeselectWires)
            {
                FadeInText(PressButtonDeselectWiresText);
                FadeInText(PressButtonDeselectWiresYellowText);
            }
            else
            {
                FadeOutText(PressButtonDeselectWiresText);
                FadeOutText(PressButtonDeselectWiresYellowText);
            }

            // Rotate
            if (currentState == ControlsTutorialScreen.State.Rotate)
            {
                FadeInText(RotateText);
                FadeInText(RotateYellowText);
            }
            else
            {
                FadeOutText(RotateText);
                FadeOutText(RotateYellowText);
            }

            // DeselectAndFinish
            if (currentState == ControlsTutorialScreen.State.DeselectAndFinish)
            {
                FadeInText(DeselectAndFinishText);
                FadeInText(DeselectAndFinishYellowText);
            }
            else
            {
                FadeOutText(DeselectAndFinishText);
                FadeOutText(DeselectAndFinishYellowText);
            }
        }
    }

    protected void SetTextInvisible(TextMesh text)
    {
        SetTextTransparency(text, 0f);
    }

    protected void FadeInText(TextMesh text)
    {
        if (text.color.a < 1f)
        {
            float newAlpha = text.color.a;
            // Alpha rises at 1/TextFadeInDuration per second: 0.75 gives about 1.33 per second, or
            // about 0.022 per frame at 60 fps, so it reaches 1 in about 45 frames. It may
            // overshoot 1 slightly, after which the check stops further steps.
            newAlpha += (1f / TextFadeInDuration) * Time.deltaTime;
            SetTextTransparency(text, newAlpha);
        }
    }

    protected void FadeOutText(TextMesh text)
    {
        if (text.color.a > 0f)
        {
            float newAlpha = text.color.a;
            // With the 0.2 default, alpha falls at 5 per second. It can end below 0, which
            // SetTextTransparency treats as hidden.
            newAlpha -= (1f / TextFadeOutDuration) * Time.deltaTime;
            SetTextTransparency(text, newAlpha);
        }
    }

    protected void SetTextTransparency(TextMesh text, float transparency)
    {
        // Zero or below deactivates the text's GameObject. Any positive alpha reactivates it, so a
        // fade-in restarts hidden text.
        if (transparency <= 0f)
        {
            text.gameObject.SetActive(false);
        }
        else
        {
            text.gameObject.SetActive(true);
        }

        Color theColour = text.color;
        theColour.a = transparency;
        text.color = theColour;
    }
}
