/*
 * Runs a step-by-step controls tutorial with two bombs as a state machine. Entering a state
 * through the CurrentState setter subscribes handlers to the bombs, wires, button and selectables,
 * and those handlers set a later state when the player does the expected action. Handlers compare
 * against later enum values, so events that repeat or arrive late cannot move the tutorial
 * backwards. Update watches the held floating holdable to raise OnLetGoOfAllObjects and to reset
 * the tilt baseline, and OnRotation compares the current tilt with that baseline to end the rotate
 * step. Escape pauses the screen, since the setter ignores changes while paused, and opens a
 * dossier screen; its exit callback restores the held object and the selection.
 */
using UnityEngine;
using Assets.Scripts.Utility;
using DarkTonic.MasterAudio;

public class ControlsTutorialScreen : MenuScreen
{
    /// <summary>
    /// Declaration order matters: handlers test with &lt; against later values, so reordering these
    /// members changes which events still advance the tutorial.
    /// </summary>
    public enum State
    {
        Waiting,
        SelectBomb,
        CutWire,
        PlacingNewBomb,
        SelectNewBombA,
        SelectNewBombB,
        PressButton,
        PressButtonDeselectWires,
        Rotate,
        DeselectAndFinish,
        Idle
    }

    public Color AmbientLight;
    /// <summary>
    /// A new value runs that state's entry actions once. Setting the same value does nothing. A
    /// value set while paused is dropped, not queued.
    /// </summary>
    public State CurrentState
    {
        get { return currentState; }
        set
        {
            if (!paused && currentState != value)
            {
                // Kept so SelectNewBombB and PressButton can tell which state led to them and
                // avoid subscribing the same handlers a second time.
                State oldState = currentState;
                currentState = value;

                switch (currentState)
                {
                    case State.Waiting:
                        break;

                    case State.SelectBomb:
                        // The handler stays subscribed after it fires. The CutWire guard turns
                        // later interactions with the first bomb into no-ops.
                        Bomb1.OnInteract += delegate
                        {
                            if (CurrentState < State.CutWire)
                            {
                                PlayCorrectSound();
                                CurrentState = State.CutWire;
                            }

                            return true;
                        };
                        break;

                    case State.CutWire:
                        VisualPing();
                        // Shows the rotated diagram and hides the front one for this and the
                        // following steps.
                        DiagramRotated.Disabled = false;
                        DiagramFront.Disabled = true;
                        {
                            TutorialWireSetComponent wireSet = Bomb1.GetComponentInChildren<TutorialWireSetComponent>();
                            wireSet.OnWireSnipped += delegate(int wireIndex)
                            {
                                // Only the wire with index 2 advances the tutorial; snipping any
                                // other wire leaves the state at CutWire.
                                if (wireIndex == 2)
                                {
                                    PlayCorrectSound();
                                    CurrentState = State.PlacingNewBomb;
                                }
                            };
                        }
                        break;

                    case State.PlacingNewBomb:
                        // prepare and set up the new bomb
                        FloatingHoldable floatingHoldable = Bomb1.GetComponent<FloatingHoldable>();
                        // Copies the placement anchor's pose into the first bomb's OrigPosition
                        // and OrigRotation before the second bomb is activated.
                        floatingHoldable.OrigPosition = Bomb1PlacementAnchor.position;
                        floatingHoldable.OrigRotation = Bomb1PlacementAnchor.rotation;
                        Bomb2.gameObject.SetActive(true);
                        // The second bomb is visible from here on but its selectable area stays
                        // off until every animate-in script has reported completion.
                        Bomb2.SelectableArea.DeactivateSelectableArea();

                        // animate the new bomb in
                        int onCompleteCurrentCount = 0;
                        MenuAnimateInBase[] animateInScripts = Bomb2.GetComponents<MenuAnimateInBase>();
                        // animationComplete runs once, when the completion count reaches the
                        // number of animate-in scripts. With two scripts it runs on the second
                        // callback; with none, no callback would ever come, so it is called
                        // directly below.
                        int onCompleteTargetCount = animateInScripts.Length;
                        System.Action animationComplete = delegate
                        {
                            // set the selectable children of the menu
                            Selectable menu = GetComponent<Selectable>();
                            // Replaces the menu's children with both bombs and re-initialises it,
                            // so selection can move between them.
                            menu.Children = new Selectable[] { Bomb1, Bomb2 };
                            menu.Init();
                            Bomb2.SelectableArea.ActivateSelectableArea();

                            // Tell the game to monitor this bomb for interaction again
                            // Depending on whether it has been attached as FloatingHoldable, return to different states
                            if (KTInputManager.Instance.SelectableManager.GetCurrentParent() == menu)
                            {
                                // Selection already at this menu's level goes straight to
                                // SelectNewBombB; otherwise SelectNewBombA waits for the player to
                                // let go of everything first.
                                CurrentState = State.SelectNewBombB;
                            }
                            else
                            {
                                CurrentState = State.SelectNewBombA;
                            }
                        };

                        if (onCompleteTargetCount == 0)
                        {
                            animationComplete();
                        }
                        else
                        {
                            foreach (MenuAnimateInBase animateIn in animateInScripts)
                            {
                                animateIn.AnimateIn(delegate
                                {
                                    ++onCompleteCurrentCount;
                                    if (onCompleteCurrentCount == onCompleteTargetCount)
                                    {
                                        animationComplete();
                                    }
                                });
                            }
                        }
                        break;

                    case State.SelectNewBombA:
                        VisualPing();
                        // when the player attaches the new bomb, reset the bomb destroyal-anchor so it can be destroyed properly
                        OnLetGoOfAllObjects += delegate
                        {
                            // Runs from Update on the frame the last held holdable is released. It
                            // restores the first bomb's HoldableTarget and moves to SelectNewBombB
                            // unless the tutorial is already past it.
                            Bomb1.GetComponent<FloatingHoldable>().HoldableTarget = Bomb1HoldableTarget;
                            if (CurrentState < State.SelectNewBombB)
                            {
                                CurrentState = State.SelectNewBombB;
                            }
                        };

                        // guide the user to pick up and interact with the new bomb, where it is both attached, or not attached
                        Bomb2.OnInteract += delegate
                        {
                            // when the player attaches the new bomb, reset the bomb destroyal-anchor so it can be destroyed properly
                            Bomb1.GetComponent<FloatingHoldable>().HoldableTarget = Bomb1HoldableTarget;
                            // Interacting with the second bomb directly from this state skips
                            // SelectNewBombB and goes to PressButton.
                            if (CurrentState < State.PressButton)
                            {
                                PlayCorrectSound();
                                CurrentState = State.PressButton;
                            }

                            return true;
                        };

                        break;

                    case State.SelectNewBombB:
                        VisualPing();
                        // Coming from SelectNewBombA, the second bomb already has a handler that
                        // leads to PressButton. Only entry from PlacingNewBomb adds one here, so
                        // one interaction does not fire two handlers.
                        if (oldState != State.SelectNewBombA)
                        {
                            Bomb2.OnInteract += delegate
                            {
                                if (CurrentState < State.PressButton)
                                {
                                    PlayCorrectSound();
                                    CurrentState = State.PressButton;
                                }

                                return true;
                            };
                        }
                        break;

                    case State.PressButton:
                        VisualPing();
                        // PressButton is re-entered from PressButtonDeselectWires. This guard
                        // subscribes the button, wire-module and deselect handlers only on the
                        // first entry.
                        if (oldState < State.PressButton)
                        {
                            // add a specific listener on the new bomb's button, which confirms the action.
                            TutorialButtonComponent button = Bomb2.GetComponentInChildren<TutorialButtonComponent>();
                            button.OnReleaseAction += delegate
                            {
                                // Releasing the tutorial button advances to Rotate from
                                // PressButton or PressButtonDeselectWires, but not from any later
                                // state.
                                if (CurrentState < State.Rotate)
                                {
                                    PlayCorrectSound();
                                    CurrentState = State.Rotate;
                                }
                            };

                            // add listeners for when the user pushes the wire module, cancel the button push and deselect the wire
                            Bomb2WireModule.OnInteract += delegate
                            {
                                // Interacting with the second bomb's wire module during
                                // PressButton switches to the PressButtonDeselectWires
                                // instructions.
                                if (CurrentState < State.PressButtonDeselectWires)
                                {
                                    CurrentState = State.PressButtonDeselectWires;
                                }

                                return true;
                            };

                            // if the player deselects a wire again, return to the PressButton state
                            Selectable.OnDeselectHandler deselectHandler = delegate(Selectable newSelectable)
                            {
                                // Compares the newly selected item with each wire of the module.
                                // Moving from one wire to another keeps PressButtonDeselectWires.
                                // Selecting anything else, such as the module itself, returns to
                                // PressButton.
                                bool oldToNewIsInWireChildren = false;
                                foreach (Selectable wire in Bomb2WireModule.Children)
                                {
                                    if (newSelectable == wire)
                                    {
                                        oldToNewIsInWireChildren = true;
                                    }
                                }

                                if (!oldToNewIsInWireChildren && CurrentState == State.PressButtonDeselectWires)
                                {
                                    CurrentState = State.PressButton;
                                }
                            };

                            foreach (Selectable wire in Bomb2WireModule.Children)
                            {
                                // Null children are skipped when subscribing; the comparison loop
                                // above only tests equality, so a null entry there has no effect.
                                if (wire != null)
                                {
                                    wire.OnDeselect += deselectHandler;
                                }
                            }
                        }
                        break;

                    case State.PressButtonDeselectWires:
                        // now, depending on whether the user has pressed down the 'button' wire, they will either get one of these set of instructions
                        break;

                    case State.Rotate:
                        VisualPing();
                        // Records the currently held holdable and its tilt as the baseline
                        // OnRotation measures from. Update replaces both when a different holdable
                        // is picked up.
                        lastRotationFloatingHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
                        initialTilt = KTInputManager.Instance.SelectableManager.GetHeldObjectTiltEulerAngles();
                        monitoringRotation = true;

                        break;

                    case State.DeselectAndFinish:
                    // Any unlisted value also lands here. Finish is added to the let-go event, so
                    // the tutorial ends once the player releases everything after rotating.
                    default:
                        VisualPing();
                        OnLetGoOfAllObjects += Finish;

                        break;
                }
            }
        }
    }

    [ContextMenu("Load")]
    public override void Load()
    {
        base.Load();

        // Mesh combining only runs while loaded is false, so it is not repeated on a later Load.
        if (!loaded)
        {
            GameObject containerObject = gameObject;

            // re-enable the second bomb so that it can be combined
            Bomb2.gameObject.SetActive(true);

            // ready the bomb components for batching
            BombComponent[] batchPreparationComponents = containerObject.GetComponentsInChildren<BombComponent>(true);
            foreach (BombComponent bombComponent in batchPreparationComponents)
            {
                bombComponent.PrepareForBatch();
            }

            // combine the two bombs (and their children) into single monolithic meshes
            StaticCombiner.CombineStatic(Bomb1.gameObject);
            StaticCombiner.CombineStatic(Bomb2.gameObject);

            // re-disable the second bomb after combination is done
            Bomb2.gameObject.SetActive(false);

            // run the batch finish functionality of all the bomb components
            foreach (BombComponent bombComponent in batchPreparationComponents)
            {
                bombComponent.BatchComplete();
            }
        }
    }

    protected void OnEnable()
    {
        // Takes effect only when not paused and the state differs from Waiting; otherwise the
        // setter ignores it.
        CurrentState = State.Waiting;
        RenderSettings.ambientLight = AmbientLight;

        // prepare the room contianing the two bombs to have reduced shadows
        // this is so the duplicate shadows aren't too confusing
        SceneManager.Instance.CurrentRoom.ShadowInfo = this.ShadowInfo;

        // tell KTInputManager to also tell currently held bomb to rotate, so we can detect major changes
        KTInputManager.Instance.SelectableManager.OnHeldObjectTiltChangedExternally += OnRotation;
    }

    protected void OnDisable()
    {
        KTInputManager.Instance.SelectableManager.OnHeldObjectTiltChangedExternally -= OnRotation;
    }

    public ControlsTutorialText TutorialText;
    public ControlsTutorialText TutorialTextNonVR;
    public ControlsDiagram DiagramFront;
    public ControlsDiagram DiagramRotated;
    public Selectable Bomb1;
    public Selectable Bomb2;
    public Selectable Bomb2WireModule;
    public Transform Bomb1PlacementAnchor;
    public HoldableTarget Bomb1HoldableTarget;
    public TexturePacker PackedObjects;
    public ShadowInfo ShadowInfo;
    /// <summary>
    /// Set by StartTutorial; before that, SetupSelection and ReleaseSelection leave the saved
    /// selection alone.
    /// </summary>
    protected bool hasStarted = false;
    /// <summary>
    /// Threshold in degrees for the angle OnRotation computes between the baseline and current tilt
    /// vectors.
    /// </summary>
    public float RotateAngleThreshold = 45f;
    protected bool monitoringRotation;
    protected FloatingHoldable lastRotationFloatingHoldable;
    protected FloatingHoldable currentFloatingHoldable;
    protected Vector3 initialTilt;
    public float FirstPingDelay = 0.25f;
    protected bool transitioningAway = false;
    protected bool paused = false;
    protected bool startTutorialOnResume = false;
    /// <summary>
    /// Saved by ReleaseSelection and restored by SetupSelection, for example around the Escape
    /// dossier screen.
    /// </summary>
    protected Selectable pausedRootSelectable;
    protected Selectable pausedParentSelectable;
    protected State currentState;
    protected DossierTitleMenuScreen dossierScreen = null;
    protected FloatingHoldable oldHoldable;
    protected Quaternion oldRotation;
    /// <summary>
    /// Invoked by Update on the frame the held holdable goes from non-null to null; handlers added
    /// by states accumulate on it.
    /// </summary>
    private System.Action OnLetGoOfAllObjects;

    public override void EnterScreenComplete()
    {
        base.EnterScreenComplete();

        MenuManager.Instance.SetCameraAnimationTarget(0);

        // Starts the tutorial 0.75 s after entering. If the screen is paused at that moment, the
        // start is deferred to Resume through startTutorialOnResume.
        StartCoroutine(Util.PerformDelegateAfterDelayRoutine(0.75f, delegate
        {
            if (!paused)
            {
                StartTutorial();
            }
            else
            {
                startTutorialOnResume = true;
            }
        }));
    }

    public override void SetupSelection()
    {
        base.SetupSelection();
        if (hasStarted)
        {
            Selectable rootSelectable = GetComponent<Selectable>();
            // With no saved selection it selects the root's default child; otherwise it restores
            // the saved root and the saved parent's current child.
            if ((pausedRootSelectable == null) || (pausedParentSelectable == null))
            {
                KTInputManager.Instance.RootSelectable = rootSelectable;
                KTInputManager.Instance.Select(rootSelectable.Children[rootSelectable.DefaultSelectableIndex]);
            }
            else
            {
                KTInputManager.Instance.RootSelectable = pausedRootSelectable;
                KTInputManager.Instance.Select(pausedParentSelectable.GetCurrentChild());
            }
        }
    }

    public override void ReleaseSelection()
    {
        if (hasStarted)
        {
            // Saved before the base release and the root reset below, so SetupSelection can return
            // to the same place.
            pausedRootSelectable = KTInputManager.Instance.RootSelectable;
            pausedParentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentParent();
        }
        base.ReleaseSelection();
        KTInputManager.Instance.RootSelectable = null;
    }

    public override void Pause()
    {
        base.Pause();
        paused = true;

        TutorialText.Pause();
        TutorialTextNonVR.Pause();
        DiagramFront.Pause();
        DiagramRotated.Pause();
    }

    public override void Resume()
    {
        base.Resume();
        paused = false;

        TutorialText.Resume();
        TutorialTextNonVR.Resume();
        DiagramFront.Resume();
        DiagramRotated.Resume();

        // Performs a tutorial start that was deferred because the delay in EnterScreenComplete
        // ended while paused.
        if (startTutorialOnResume)
        {
            startTutorialOnResume = false;
            StartTutorial();
        }
    }

    private void StartTutorial()
    {
        // Remove/kill current state
        DiagramFront.Pause(); // We always pause the diagram when we leave it. TutorialText fades out out only, so it does not depend on pause.
        DiagramRotated.Disabled = true; // This completely kills and reset the rotated diagram, since unlike the front, it is not permenantly visible, and does not use pause.
        // Entering SelectBomb subscribes the first handler on the first bomb.
        CurrentState = State.SelectBomb;

        // Fade in first diagram
        StartCoroutine(Util.PerformDelegateAfterDelayRoutine(1f, delegate
        {
            DiagramFront.Resume();
        }));

        // Send focus to bomb
        if (selectionActive)
        {
            Selectable rootSelectable = GetComponent<Selectable>();
            KTInputManager.Instance.RootSelectable = rootSelectable;
            KTInputManager.Instance.SelectRootDefault(true);
        }

        hasStarted = true;
    }

    protected override void Update()
    {
        FloatingHoldable oldFloatingHoldable = currentFloatingHoldable;
        currentFloatingHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
        // Detects a release: if frame N holds a bomb and frame N+1 holds nothing,
        // OnLetGoOfAllObjects fires once, on frame N+1.
        if (oldFloatingHoldable != null && currentFloatingHoldable == null && OnLetGoOfAllObjects != null)
        {
            OnLetGoOfAllObjects();
        }

        // Update rotation monitoring variables
        if (monitoringRotation && lastRotationFloatingHoldable != currentFloatingHoldable && currentFloatingHoldable != null)
        {
            lastRotationFloatingHoldable = currentFloatingHoldable;
            initialTilt = KTInputManager.Instance.SelectableManager.GetHeldObjectTiltEulerAngles();
        }

        base.Update();

        // Escape saves the selection, pauses the screen, and detaches the held object after
        // pausing it and storing its rotation. It then opens a dossier screen in
        // ControlsTutorialScreen mode.
        if (selectionActive && Input.GetKeyDown(KeyCode.Escape))
        {
            ReleaseSelection();
            Pause();
            oldHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
            if (oldHoldable != null)
            {
                oldHoldable.Pause();
                KTInputManager.Instance.SelectableManager.TutorialSetHoldable(null);
                oldRotation = KTInputManager.Instance.SelectableManager.GetBaseHeldObjectTransform().rotation;
            }
            dossierScreen = Instantiate(MenuManager.Instance.DossierTitleMenuScreenPrefab) as DossierTitleMenuScreen;
            dossierScreen.Mode = DossierTitleMenuScreen.DossierMode.ControlsTutorialScreen;
            dossierScreen.transform.parent = MenuManager.Instance.transform;
            dossierScreen.transform.localPosition = Vector3.zero;
            dossierScreen.transform.localScale = Vector3.one;
            dossierScreen.gameObject.SetActive(true);
            dossierScreen.Load();
            dossierScreen.EnterScreen(delegate
            {
                dossierScreen.SetupSelection();
            });
            // When the dossier leaves, the held object and its rotation are restored before Resume
            // and SetupSelection, so selection returns to where it was.
            dossierScreen.OnScreenExitComplete = delegate
            {
                KTInputManager.Instance.SelectableManager.TutorialSetHoldable(oldHoldable);
                if (oldHoldable != null)
                {
                    KTInputManager.Instance.SelectableManager.SetBaseHeldObjectTransformRotation(oldRotation);
                    oldHoldable.Resume();
                }
                Resume();
                SetupSelection();
                Destroy(dossierScreen);
            };
        }
    }

    protected void OnRotation(Vector3 newValue)
    {
        if (monitoringRotation && KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == lastRotationFloatingHoldable)
        {
            // Each Euler tilt rotates the vector (1,1,1), and the angle between the two results is
            // tested. A 60° turn about x gives about 48°, which passes the 45° default; a 45° turn
            // about x gives about 36°, which does not.
            Vector3 initialVector = Quaternion.Euler(initialTilt) * Vector3.one;
            Vector3 newVector = Quaternion.Euler(newValue) * Vector3.one;

            if (Vector3.Angle(initialVector, newVector) > RotateAngleThreshold && CurrentState < State.DeselectAndFinish)
            {
                // Turning monitoring off makes the rotate step complete only once.
                monitoringRotation = false;
                PlayCorrectSound();
                CurrentState = State.DeselectAndFinish;
            }
        }
    }

    protected void PlayCorrectSound()
    {
        MasterAudio.PlaySound("CorrectDigitalChime", 1f, null, 0f, null, false, false);
    }

    protected void VisualPing()
    {
        // The ping belongs to TutorialText; while that object is inactive, no ping is shown.
        if (TutorialText.gameObject.activeSelf)
        {
            TutorialText.VisualPing.Ping(FirstPingDelay);
        }
    }

    private void Finish()
    {
        // transitioningAway makes repeated let-go events after the first do nothing; a call while
        // paused is ignored and not retried.
        if (!paused && !transitioningAway)
        {
            transitioningAway = true;

            ReleaseSelection();

            // Waits 0.5 s after releasing selection, then resets the camera target and swaps to
            // the completion screen.
            StartCoroutine(Util.PerformDelegateAfterDelayRoutine(0.5f, delegate
            {
                MenuManager.Instance.SetCameraAnimationTarget(-1);
                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialComplete, MenuManager.TransitionType.Swap, null);
            }));
        }
    }
}
