using Assets.Scripts.Utility;
using Events;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for end-of-round pages. Subclasses supply an animated reveal and an instant version, which
/// is used when the player presses a button during the reveal.
/// </summary>
public abstract class ResultPage : MonoBehaviour
{
    //a dictionary mapping the component names that process as IDs to the formatted name ready to be presented.
    //used in both the detail page for the mission list and for the formatting of the module names in the end of mission list
    protected Dictionary<string, string> ModuleNameMapping = new Dictionary<string, string>(){
                {"ButtonComponent","The Button"},
                {"InvisibleWallsComponent","Maze"},
                {"KeypadComponent","Keypad"},
                {"MemoryComponent","Memory"},
                {"MorseCodeComponent","Morse Code"},
                {"NeedyDischargeComponent","Needy Capacitor"},
                {"NeedyKnobComponent","Needy Knob"},
                {"NeedyVentComponent","Needy Vent Gas"},
                {"PasswordComponent","Password"},
                {"SimonComponent","Simon Says"},
                {"VennWireComponent","Complicated Wires"},
                {"WhosOnFirstComponent","Who's on First"},
                {"WireSequenceComponent","Wire Sequence"},
                {"WireSetComponent","Wires"}
            };

    public BombBinder BombBinder;

    public Selectable ContinueButton;
    public Selectable RetryButton;

    public MissionIdentifierText MissionName;

    public float InitialDelay;
    public GameObject Stamp;

    public float AfterStampPause;

    protected Coroutine displayRoutine;
    protected OnDismissEvent onDismiss;

    public delegate void OnDismissEvent(UserAction action);

    public enum UserAction
    {
        Continue = 0,
        Retry = 1,
    }

    protected abstract IEnumerator DisplayCoroutine();
    protected abstract void ImmediatelyShow();

    public void Awake()
    {
        if (ContinueButton != null)
            ContinueButton.OnInteract += Continue;

        if (RetryButton != null)
            RetryButton.OnInteract += Retry;

        if (Stamp != null)
            Stamp.SetActive(false);
    }

    public virtual void DebugShowResultsPage()
    {
        Stamp.SetActive(false);

        // An empty dismiss handler lets a debug show be dismissed without any listener.
        ShowResultsPage(delegate { });
    }

    public virtual void ShowResultsPage(OnDismissEvent onDismiss)
    {
        this.onDismiss = onDismiss;

        SetupSelectable();

        displayRoutine = StartCoroutine(DisplayCoroutine());
    }

    protected void SetupSelectable()
    {
        if (RetryButton != null)
        {
            // Slot 0 always holds Continue. With Retry present the children are [Continue, Retry],
            // and Retry at index 1 is the default selection.
            BombBinder.Selectable.Children = new Selectable[2];

            BombBinder.Selectable.DefaultSelectableIndex = 1;
            BombBinder.Selectable.Children[1] = RetryButton;
            RetryButton.Parent = BombBinder.Selectable;

            RetryButton.Init();
        }
        else
        {
            BombBinder.Selectable.Children = new Selectable[1];
        }

        BombBinder.Selectable.Children[0] = ContinueButton;
        ContinueButton.Parent = BombBinder.Selectable;

        ContinueButton.Init();

        // The page's binder becomes the input root, so only these buttons are navigable until a
        // dismiss clears it.
        KTInputManager.Instance.RootSelectable = BombBinder.Selectable;
        KTInputManager.Instance.SelectRootDefault();
    }

    public bool Continue() { return ButtonPressed(UserAction.Continue); }
    public bool Retry() { return ButtonPressed(UserAction.Retry); }

    public bool ButtonPressed(UserAction action)
    {
        // A press while displayRoutine is set only skips the reveal. The dismiss path runs only
        // once displayRoutine is null.
        if (displayRoutine == null)
        {
            KTInputManager.Instance.RootSelectable = null;

            if (onDismiss != null)
            {
                onDismiss.Invoke(action);
                // Cleared after invoking so the callback fires at most once per ShowResultsPage
                // call.
                onDismiss = null;
            }
        }
        else // The pop up is being revealed
        {
            // Stop the revealing and show it's all results immediately
            StopCoroutine(displayRoutine);
            displayRoutine = null;
            ImmediatelyShow();

            // Save the selectable root so we can reset it a frame later
            Selectable temp = KTInputManager.Instance.RootSelectable;

            // OnInteract use any changes made to the root, to avoid that we will overwrite its value in the next frame
            KTInputManager.Instance.RootSelectable = null;

            // Unfortunately the OnInteract method is also called this frame, to avoid having a problem where it finishes
            // while revealing AND giving us the next page to select we add this layer to reset the main selectable
            StartCoroutine(Util.PerformDelegateAfterDelayRoutine(0.2f, () =>
            {
                KTInputManager.Instance.RootSelectable = temp;

                KTInputManager.Instance.SelectRootDefault();
            }));
        }
        // Returns false in every case.
        return false;
    }
}
