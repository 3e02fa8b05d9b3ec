/*
 * Steps through a row of animated panels with Previous and Next buttons, and finishes when Next is
 * pressed on the last panel. currentPanel is the shared state. Each button press changes it, then
 * calls UpdatePanelVisuals to rotate and fade every panel, then ConfigureButtons to show, hide or
 * rewire the Previous button and relabel Next. The Previous button starts inactive and is only
 * brought in by the first Next press.
 */
using System;
using Assets.Scripts.Missions;
using Assets.Scripts.Manual;
using InControl;
using TMPro;
using UnityEngine;
using DarkTonic.MasterAudio;

public class LearnMoreScreenNonVR : LearnMoreScreen
{
    public TextMeshPro PreviousButtonText;

    public FadeOnOff PreviousButton;

    public AnimatedPanel[] Panels;

    /// <summary>
    /// Index of the panel on show. It runs from 0 up to Panels.Length, and reaching Panels.Length
    /// triggers Finish.
    /// </summary>
    protected int currentPanel;

    public float PanelRotateStepSize = 60;
    public float PreviousPanelOpacity = 0.75f;

    public override LearnMoreScreen.State CurrentState
    {
        get
        {
            return this.currentState;
        }
        set
        {
            this.currentState = value;
            this.ConfigureButtons();
        }
    }

    protected override void Awake()
    {
        // Deactivated before base.Awake wires the buttons. The first Next press reactivates it.
        this.PreviousButton.gameObject.SetActive(false);

        base.Awake();
    }

    public override void EnterScreen(Action onComplete)
    {
        base.EnterScreen(onComplete);

        // After the base starts the in-animations, panels and buttons are synced with the current
        // currentPanel.
        this.UpdatePanelVisuals();
        this.ConfigureButtons();
    }

    protected override void SetupButtons(Selectable buttonParent)
    {
        // Children[0] is the Previous slot and Children[1] the Next slot. Each handler changes
        // currentPanel, then refreshes visuals, then buttons, in that order.
        buttonParent.Children[0].OnInteract += delegate
        {
            MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[0].transform);
            this.currentPanel--;
            this.UpdatePanelVisuals();
            this.ConfigureButtons();
            return false;
        };

        buttonParent.Children[1].OnInteract += delegate
        {
            // Activated only once, on the first Next press, and updated immediately when it is
            // activated.
            if (!this.PreviousButton.gameObject.activeSelf)
            {
                this.PreviousButton.gameObject.SetActive(true);
                this.PreviousButton.UpdateImmediate();
            }

            MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[1].transform);
            this.currentPanel++;
            this.UpdatePanelVisuals();
            this.ConfigureButtons();

            // This is the step past the last panel. For example, with 4 panels the fourth Next
            // press moves currentPanel from 3 to 4 and finishes.
            if (this.currentPanel == this.Panels.Length)
            {
                this.Finish();
            }
            return false;
        };
    }

    protected void UpdatePanelVisuals()
    {       
        for (int i = 0; i < this.Panels.Length; i++)
        {
            // Panels ahead of the current one sit at 0, the current panel at one step, and each
            // earlier panel one step further, capped at 359. With a step of 60 and currentPanel 2:
            // panel 2 gets 60, panel 1 gets 120, panel 0 gets 180 and panel 3 gets 0.
            float rotation = Mathf.Clamp((this.currentPanel - i + 1) * this.PanelRotateStepSize, 0, 359);

            float opacity = -9999;
            // Only the current panel is fully opaque, and the one just before it is dimmed to
            // PreviousPanelOpacity. Every other panel goes to 0.
            if (this.currentPanel == i)
            {
                opacity = 1;
            }
            else if (this.currentPanel == i + 1)
            {
                opacity = this.PreviousPanelOpacity;
            }
            else
            {
                opacity = 0;
            }
            
            this.Panels[i].MoveToPosition(rotation, opacity);
        }
    }

    public override void Pause()
    {
        base.Pause();

        // Panels and the Previous button pause alongside the base menu pause.
        foreach (var panel in this.Panels)
        {
            panel.Pause();
        }
        this.PreviousButton.Pause();
    }

    public override void Resume()
    {
        base.Resume();

        foreach (var panel in this.Panels)
        {
            panel.Resume();
        }
        this.PreviousButton.Resume();
    }

    protected override void Cleanup()
    {
        foreach (var panel in this.Panels)
        {
            panel.Cleanup();
        }
        
        base.Cleanup();
    }

    protected void ConfigureButtons()
    {
        Selectable selectable = this.GetComponent<Selectable>();

        // On the first panel, Previous is hidden and removed from the navigation children. If this
        // screen holds the root, focus moves to Next first, so it is not left on the emptied slot.
        if (this.currentPanel <= 0)
        {
            this.PreviousButton.Visible = false;
            this.PreviousButton.GetComponent<Selectable>().SelectableArea.DeactivateSelectableArea();
            if (KTInputManager.Instance.RootSelectable == selectable)
            {
                KTInputManager.Instance.Select(selectable.Children[1]);
            }
            selectable.Children[0] = null;
            // Init is rerun after each change to the child list.
            selectable.Init();
        }
        else
        {
            this.PreviousButton.Visible = true;
        }

        // The Previous slot is restored only on reaching panel 1. Higher panels keep whatever is
        // already in the slot.
        if (this.currentPanel == 1)
        {
            selectable.Children[0] = this.PreviousButton.GetComponent<Selectable>();
            this.PreviousButton.GetComponent<Selectable>().SelectableArea.ActivateSelectableArea();
            selectable.Init();
        }

        // The label reads Finish on the last index, because the next press ends the screen.
        if (this.currentPanel >= this.Panels.Length - 1)
        {
            this.NextButtonText.text = "Finish";
        }
        else
        {
            this.NextButtonText.text = "Next";
        }
    }
}
