/*
 * Runs a three-stage module of word buttons. On activation the buttons get a shuffled random word
 * list from the rule set, the display gets a random word, and the buttons rise. A press counts
 * only once the buttons have fully emerged; it stops all running coroutines and the rule set
 * judges it. After a wrong press or an earlier correct one, SetNextState clears the display,
 * sinks, relabels and raises the buttons, then shows a new word.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using log4net;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;

public class WhosOnFirstComponent : BombComponent, IButtonParent
{

	#region Public Variables
	public bool RefreshAfterTimeout;
	public Transform ButtonParent;
	public KeypadButton[] Buttons;
	public TMPro.TextMeshPro DisplayText;
	public StageIndicatorBar StageIndicator;
	public float TimeBetweenStages = 1f;
	#endregion

	#region Protected Variables
	protected static ILog Logger = LogManager.GetLogger(typeof(WhosOnFirstComponent));

	protected static readonly int NUM_STAGES = 3;

	protected static readonly float TIMEOUT_IN_SECONDS = 45f;

	protected int currentStage;
	#endregion

	#region Properties
	public int CurrentDisplayWordIndex { get; protected set; }

	public int CurrentStage
	{
		get
		{
			return currentStage;
		}
		protected set
		{
			currentStage = value;
			// Every stage change also updates the indicator bar.
			StageIndicator.SetStage(currentStage);
		}
	}
	
	/// <summary>
	/// Gates ButtonDown; it is false from the start of any change until EmergeButtons finishes.
	/// </summary>
	private bool buttonsEmerged = false;
	#endregion

	#region Unity Lifecycle
	protected override void Awake()
	{
		base.Awake();

		buttonsEmerged = false;
		ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.WhosOnFirst;

		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].ParentComponent = this;
			Buttons[i].ButtonIndex = i;
			Buttons[i].SetText(string.Empty);
			// Buttons start sunk, without a tween, and stay unlabelled until Activate.
			Buttons[i].SetAnimationNoTween(KeypadButton.AnimationState.Sink);
		}

		DisplayText.text = string.Empty;
	}

	public override void Activate()
	{
		base.Activate();
		
		if (!Bomb.HasDetonated) {
			ShuffleButtonLabels();
			SetRandomState();
			StartCoroutine(TimeoutRoutine());
			StartCoroutine(EmergeButtons());
		}
	}
	#endregion

	#region Protected Interface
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
		for (int i = 0; i < Buttons.Length; i++)
		{
			yield return new WaitForSeconds(0.05f);
			KeypadButton button = Buttons[i];
			button.IsStayingDown = false;
			button.SetAnimation(KeypadButton.AnimationState.Emerge);
		}
		// adding an extra 750ms delay to wait for the animation to mostly finish before allowing the buttons to be interacted with
		yield return new WaitForSeconds(0.75f); 
		buttonsEmerged = true;
	}

	protected void SetRandomState()
	{
		// show a random word on the display
		CurrentDisplayWordIndex = UnityEngine.Random.Range(
				0, 
				WhosOnFirstRuleSet.DisplayWords.Count
			);
		DisplayText.text = WhosOnFirstRuleSet.DisplayWords[CurrentDisplayWordIndex].ToUpper();

		Logger.DebugFormat("State randomized: Display word: {0}, DisplayWordIndex: {1}, Phase: {2}",
			DisplayText.text,
			CurrentDisplayWordIndex,
			currentStage
		);
	}

	private void ShuffleButtonLabels()
	{
		List<string> labels = WhosOnFirstRuleSet.KeypadWords[Random.Range(0, WhosOnFirstRuleSet.KeypadWords.Count)];
		// Shuffling a copy leaves the rule set's list order intact, and the list needs at least as
		// many words as there are buttons.
		List<string> shuffledLabels = new List<string>(labels);
		shuffledLabels.Shuffle<string>();

		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].SetText(shuffledLabels[i].ToUpper());
		}

		Logger.DebugFormat("State randomized: Phase: {0}, Keypads: {1}",
			currentStage,
			string.Join(",", shuffledLabels.ToArray())
		);
	}

	protected IEnumerator SetNextState()
	{
		// Presses are refused for the whole change, the pause before the sinking included.
		buttonsEmerged = false;
		CurrentDisplayWordIndex = -1;
		DisplayText.text = string.Empty;

		// With six buttons, for example, the change takes 0.75 + 0.3 + 1 + 0.3 + 0.75 = 3.1
		// seconds before a press is accepted again.
		yield return new WaitForSeconds(.75f);
		yield return StartCoroutine(SinkButtons());

		ShuffleButtonLabels();

		yield return StartCoroutine(EmergeButtons());

		// The new word appears in the same frame the buttons become pressable, so the display
		// stays blank for the whole change.
		SetRandomState();
		StartCoroutine(TimeoutRoutine());
	}

	protected IEnumerator TimeoutRoutine()
	{
		// With RefreshAfterTimeout off the routine ends at once. Otherwise, 45 seconds without a
		// press reroll the stage without changing CurrentStage.
		if (RefreshAfterTimeout)
		{
			yield return new WaitForSeconds(TIMEOUT_IN_SECONDS);

			StartCoroutine(SetNextState());
		}
	}
	#endregion

	#region Button Parent Interface
	public bool ButtonDown(int index)
	{
		if (!IsActive || !buttonsEmerged)
		{
			return false;
		}

		// This cancels the pending timeout and any running change. A new timeout starts only when
		// the next SetNextState finishes.
		StopAllCoroutines();

		bool passed = RuleManager.Instance.WhosOnFirstRuleSet.ButtonPushed(this, index);

		if (passed)
		{
			CurrentStage++;

			// Stages count from 0, so the third correct press brings currentStage to 3 and passes
			// the module.
			if (currentStage == NUM_STAGES)
			{
				CurrentDisplayWordIndex = -1;
				HandlePass();
			}
			else
			{
				StartCoroutine(SetNextState());
			}
		}
		else
		{
			HandleStrike(InteractionTypeEnum.PushButton);
			// A wrong press keeps the stage but rerolls the word and labels, unless the strike
			// detonated the bomb.
			if (!Bomb.HasDetonated && currentStage < NUM_STAGES)
			{
				StartCoroutine(SetNextState());
			}
		}

		return !IsSolved;
	}

	public bool ButtonUp(int index)
	{
		return false;
	}
	#endregion

	#region BombComponentInterface
	public bool IsLocked()
	{
		return Bomb.HasDetonated;
	}
	#endregion
}
