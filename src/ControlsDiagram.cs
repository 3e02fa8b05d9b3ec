/*
 * Shows the control hints for the current step of the controls tutorial by fading five graphic
 * groups in and out. Start takes the graphics component from the prefab instance and hides every
 * group at zero. Each LateUpdate reads the state from Screen, or uses Idle when Disabled is set.
 * It then moves each group toward full or zero alpha by one frame's share of that group's fade
 * duration. Pause freezes this stepping. SetTransparency deactivates a group's object whenever its
 * alpha is zero or below and activates it otherwise.
 */
using UnityEngine;

public class ControlsDiagram : MonoBehaviour
{
    public ControlsTutorialScreen Screen;

    public PrefabOverride GraphicsPrefabOverride;

    /// <summary>
    /// When set, the state is forced to Idle, which fades every group out.
    /// </summary>
    [HideInInspector]
    public bool Disabled;

    public float FadeInDuration = 0.75f;
    public float FadeOutDuration = 0.20f;

    protected ControlsDiagramGraphics graphics;

    protected bool paused;

    // Use this for initialization
    protected void Start ()
    {
        // If the prefab instance lacks ControlsDiagramGraphics, graphics is null and the field
        // reads below and in LateUpdate throw.
        this.graphics = GraphicsPrefabOverride.PrefabInstance.GetComponent<ControlsDiagramGraphics> ();

        this.SetTransparency(graphics.BaseGraphic, 0f);
        this.SetTransparency(graphics.Select, 0f);
        this.SetTransparency(graphics.ChangeSelection, 0f);
        this.SetTransparency(graphics.Deselect, 0f);
        this.SetTransparency(graphics.Rotate, 0f);
    }

    public void Pause()
    {
        this.paused = true;
    }

    public void Resume()
    {
        this.paused = false;
    }

    protected ControlsTutorialScreen.State currentState;

    protected void LateUpdate ()
    {
        // Fades stop where they are. Time spent paused is not made up later, because each step
        // uses only that frame's deltaTime.
        if (this.paused)
        {
            return;
        }

        ControlsTutorialScreen.State desiredState = (this.Disabled) ? ControlsTutorialScreen.State.Idle : this.Screen.CurrentState;

        if (this.currentState != desiredState)
        {
            this.currentState = desiredState;
        }

        // Base
        if (this.currentState == ControlsTutorialScreen.State.Idle)
        {
            this.FadeOut (this.graphics.BaseGraphic);
        }
        else
        {
            this.FadeIn (this.graphics.BaseGraphic);
        }

        // Select
        if(    this.currentState == ControlsTutorialScreen.State.SelectBomb
            || this.currentState == ControlsTutorialScreen.State.CutWire
            || this.currentState == ControlsTutorialScreen.State.PlacingNewBomb
            || this.currentState == ControlsTutorialScreen.State.SelectNewBombB
            || this.currentState == ControlsTutorialScreen.State.PressButton)
        {
            this.FadeIn (this.graphics.Select);
        }
        else
        {
            this.FadeOut (this.graphics.Select);
        }

        //Change Selection
        if(    this.currentState == ControlsTutorialScreen.State.CutWire
           || this.currentState == ControlsTutorialScreen.State.PlacingNewBomb
           || this.currentState == ControlsTutorialScreen.State.SelectNewBombB
           || this.currentState == ControlsTutorialScreen.State.PressButton)
        {
            // Uses the same states as Select except SelectBomb. In SelectBomb, only Select and the
            // base graphic show.
            this.FadeIn (this.graphics.ChangeSelection);
        }
        else
        {
            this.FadeOut (this.graphics.ChangeSelection);
        }


        // Deselect
        if (   this.currentState == ControlsTutorialScreen.State.SelectNewBombA
            || this.currentState == ControlsTutorialScreen.State.PressButtonDeselectWires
            || this.currentState == ControlsTutorialScreen.State.DeselectAndFinish)
        {
            this.FadeIn (this.graphics.Deselect);
        }
        else
        {
            this.FadeOut (this.graphics.Deselect);
        }

        // Rotate
        if(this.currentState == ControlsTutorialScreen.State.Rotate)
        {
            this.FadeIn (this.graphics.Rotate);
        }
        else
        {
            this.FadeOut (this.graphics.Rotate);
        }
    }

    /// <summary>
    /// Adds deltaTime / FadeInDuration each frame. With 0.75 s at 60 fps, each frame adds about
    /// 0.022, so a fade from 0 takes about 45 frames. An overshoot past 1 is clamped by the
    /// ChildTransparency setter.
    /// </summary>
    protected void FadeIn(ChildTransparency thing)
    {
        if(thing != null)
        {
            if (thing.Transparency < 1f)
            {
                this.SetTransparency (thing, thing.Transparency + 1f / this.FadeInDuration * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// With 0.2 s at 60 fps, each frame subtracts about 0.083, so a fade from 1 reaches zero in
    /// about 12 frames. A negative result is clamped to 0, and the object is deactivated.
    /// </summary>
    protected void FadeOut(ChildTransparency thing)
    {
        if (thing != null)
        {
            if (thing.Transparency > 0f)
            {
                this.SetTransparency (thing, thing.Transparency - 1f / this.FadeOutDuration * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// The active state is set before the alpha, and the alpha is written in both cases, so a
    /// hidden group still holds its zero value.
    /// </summary>
    protected void SetTransparency(ChildTransparency thing, float transparency)
    {
        if(thing != null)
        {
            if(transparency <= 0f)
            {
                thing.gameObject.SetActive (false);
            }
            else
            {
                thing.gameObject.SetActive (true);
            }

            thing.Transparency = transparency;
        }
    }
}
