/*
 * Runs a five-stage memory module: a random digit sequence is shown one digit per stage, and four
 * buttons carry the shuffled labels 1 to 4. Each valid press is recorded by index and label and
 * handed to the memory rule set with this component. HandleCorrectEntry moves to the next stage or
 * passes, and HandleIncorrectEntry gives a strike and restarts from stage 0; both transitions sink
 * the buttons, relabel them and raise them again. The two query methods let rules look up presses
 * from earlier stages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using log4net;
using UnityEngine;

public class MemoryComponent : BombComponent, IButtonParent
{
    protected static ILog logger = LogManager.GetLogger(typeof(MemoryComponent));

    public static readonly int NUM_STAGES = 5;

    public KeypadButton[] Buttons;

    public TMPro.TextMeshPro DisplayText;

    public StageIndicatorBar StageIndicator;

    private bool buttonsEmerged;

    public string DisplaySequence
    {
        get;
        protected set;
    }

    protected int currentStage;

    protected bool isInputValid;

    protected List<int> buttonIndicesPressed = new List<int>();

    protected List<string> buttonLabelsPressed = new List<string>();

    public int CurrentStage
    {
        get
        {
            return currentStage;
        }
        protected set
        {
            currentStage = value;
            StageIndicator.SetStage(currentStage);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        buttonsEmerged = false;

        ComponentType = ComponentTypeEnum.Memory;

        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].ParentComponent = this;
            Buttons[i].ButtonIndex = i;
            Buttons[i].SetText(string.Empty);
            // Buttons start sunk without a tween, and the display stays hidden until Activate.
            Buttons[i].SetAnimationNoTween(KeypadButton.AnimationState.Sink);
        }

        DisplayText.renderer.enabled = false;
    }

    public override void Activate()
    {
        base.Activate();

        DisplayText.renderer.enabled = true;
        SetRandomState();
        StartCoroutine(EmergeButtons());
    }

    /// <summary>
    /// Clearing buttonsEmerged first blocks ButtonDown; four buttons stagger over 0.2 seconds, and
    /// the final second covers the 0.75 second sink tween.
    /// </summary>
    protected IEnumerator SinkButtons()
    {
        buttonsEmerged = false;

        for (int i = 0; i < Buttons.Length; i++)
        {
            yield return new WaitForSeconds(0.05f);
            KeypadButton button = Buttons[i];
            button.SetAnimation(KeypadButton.AnimationState.Sink);
        }
        yield return new WaitForSeconds(1.0f);
    }
    protected IEnumerator EmergeButtons()
    {
        // Clearing IsStayingDown lets buttons held down by the last stage be pressed again.
        buttonsEmerged = true;

        for (int i = 0; i < Buttons.Length; i++)
        {
            yield return new WaitForSeconds(0.05f);
            KeypadButton button = Buttons[i];
            button.IsStayingDown = false;
            button.SetAnimation(KeypadButton.AnimationState.Emerge);
        }
        yield return new WaitForSeconds(0.75f);
    }

    protected void SetRandomState()
    {
        CurrentStage = 0;

        buttonIndicesPressed.Clear();
        buttonLabelsPressed.Clear();

        DisplaySequence = string.Empty;
        for (int i = 0; i < NUM_STAGES; i++)
        {
            // Random.Range with ints excludes the upper bound, so each digit is 1 to 4, giving a
            // string such as 31442.
            DisplaySequence += UnityEngine.Random.Range(1, 5);
        }

        // CurrentStage indexes the sequence string, so stage 0 shows its first character.
        DisplayText.text = DisplaySequence[CurrentStage].ToString();
        ShuffleButtonLabels();
        logger.DebugFormat("Display set to {0}", DisplayText.text);
        isInputValid = true;
    }
    private void ShuffleButtonLabels()
    {
        List<string> labels = new List<string>() { "1", "2", "3", "4" };
        labels.Shuffle();

        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].SetText(labels[i]);
        }

        logger.DebugFormat("Button labels are {0}", string.Join(",", labels.ToArray()));
    }

    public void HandleCorrectEntry()
    {
        if (!IsSolved)
        {
            // Blocks further presses until GoToNextStage finishes and enables input again.
            isInputValid = false;

            // Stages 0 to 3 advance; a correct entry in stage 4 passes the module.
            if (CurrentStage < NUM_STAGES - 1)
            {
                StartCoroutine(GoToNextStage());
            }
            else
            {
                //Only used for visuals, so make all of them show.
                StageIndicator.SetStage(StageIndicator.NumStages + 1);
                HandlePass();
            }
        }
    }

    protected IEnumerator GoToNextStage()
    {
        DisplayText.text = string.Empty;
        // The stage is raised before the pause, so the stage queries already accept the stage just
        // finished.
        CurrentStage++;
        yield return new WaitForSeconds(0.75f);
        yield return StartCoroutine(SinkButtons());
        ShuffleButtonLabels();
        yield return StartCoroutine(EmergeButtons());
        DisplayText.text = DisplaySequence[CurrentStage].ToString();
        logger.DebugFormat("Display set to {0}", DisplayText.text);
        isInputValid = true;
    }

    public void HandleIncorrectEntry()
    {
        // Stops any stage transition in progress so it cannot re-enable input or change the
        // display during the restart.
        StopAllCoroutines();
        isInputValid = false;
        HandleStrike(InteractionTypeEnum.PushButton);

        if (!IsSolved && !Bomb.HasDetonated)
        {
            StartCoroutine(IncorrectEntryRoutine());
        }
    }

    protected IEnumerator IncorrectEntryRoutine()
    {
        DisplayText.text = string.Empty;
        yield return new WaitForSeconds(0.75f);
        yield return StartCoroutine(SinkButtons());
        SetRandomState();
        yield return StartCoroutine(EmergeButtons());
    }

    public bool ButtonDown(int index)
    {
        if (!buttonsEmerged || !isInputValid || !IsActive || Bomb.HasDetonated)
        {
            logger.Debug("Button pressed while input is invalid!");
            return false;
        }

        // Index and label are recorded before the rule set runs, so the current press is already
        // in both lists when rules query them.
        buttonIndicesPressed.Add(index);
        buttonLabelsPressed.Add(Buttons[index].GetText());
        logger.DebugFormat("Memory button {0} pushed (label: {1}).", index, Buttons[index].GetText());
        RuleManager.Instance.MemoryRuleSet.ButtonPushed(this, index);
        // True whenever the module is still unsolved, which keeps the pressed button down with its
        // correct LED until EmergeButtons clears it.
        return !IsSolved;
    }

    internal int GetIndexOfButtonLabelled(int digit)
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i].GetText().Equals(digit.ToString()))
            {
                return i;
            }
        }

        logger.ErrorFormat("Could not find button labelled {0}", digit);
        // Returns -1 when no button shows the digit.
        return -1;
    }

    public int GetIndexOfButtonPressedInStage(int displayStage)
    {
        // displayStage is 1-based; with CurrentStage 2, stage 2 maps to index 1, while stage 3
        // maps to 2 and returns -1 as not yet finished.
        int stageIndex = displayStage - 1;
        if (stageIndex >= CurrentStage)
        {
            logger.ErrorFormat("Asked for button pressed in stage {0}, but current stage is {1}!", stageIndex, CurrentStage);
            return -1;
        }

        return buttonIndicesPressed[stageIndex];
    }

    public int GetIndexOfButtonWithSameLabelPressedInStage(int displayStage)
    {
        int stageIndex = displayStage - 1;
        if (stageIndex >= CurrentStage)
        {
            logger.ErrorFormat("Asked for label pressed in stage {0}, but current stage is {1}!", stageIndex, CurrentStage);
            return -1;
        }

        // Labels are reshuffled between stages, so this returns where that label sits now, not
        // where it was pressed.
        string pressedButtonLabel = buttonLabelsPressed[stageIndex];

        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i].GetText().Equals(pressedButtonLabel))
            {
                return i;
            }
        }

        logger.ErrorFormat("Asked for label pressed in stage {0}, no button with label {1} found!", stageIndex, pressedButtonLabel);
        return -1;
    }

    public bool ButtonUp(int index)
    {
        // Releases have no effect on this module.
        return false;
    }

	public bool IsLocked()
	{
		return Bomb.HasDetonated;
	}
}
