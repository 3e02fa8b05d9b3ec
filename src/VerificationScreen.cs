/*
 * Menu screen where the player types a manual verification code digit by digit, using on-screen
 * buttons, number-row keys or keypad keys. currentDigit is the cursor shared by AddDigit,
 * RemoveDigit and ClearDigits, and each digit's backing is animated to show filled, current and
 * empty slots. Submit joins the digit texts and compares them with the manual's lock code. A match
 * fades in the success backing, records the unlock and, after a delay, moves on. A mismatch
 * flashes an error and clears the entry.
 */
using DarkTonic.MasterAudio;
using Assets.Scripts.Input;
using Assets.Scripts.Progression;
using Assets.Scripts.Utility;
using UnityEngine;
using Assets.Scripts.Settings;
using Assets.Scripts.Serializable;
using Assets.Scripts.Manual;

public class VerificationScreen : MenuScreen
{
	public float CorrectFadeTime = 0.75f;
	public float ExitDelay = 1f;

	public TMPro.TextMeshPro DescriptionText;
	public TMPro.TextMeshPro VeriCodeFieldLabelText;
	public TMPro.TextMeshPro[] Digits;

	public VerificationDigitBacking[] DigitBackings;

	/// <summary>
	/// Index of the next slot to fill. It ranges from 0 to Digits.Length, where Digits.Length means
	/// every slot is filled.
	/// </summary>
	private int currentDigit = 0;

	public FlashAndFadeVertAlpha IncorrectBacking;
	public VertexColor CorrectBacking;

	/// <summary>
	/// Child index to reselect when the screen regains selection. It is saved in ReleaseSelection.
	/// </summary>
	protected int lastSelectionIndex;

	protected override void Awake()
	{
		base.Awake();

		DescriptionText.text = string.Format("This game requires Bomb Defusal Manual version {0} to play.\nPlease ensure that you have the correct manual version by\nentering its verification code below.", ManualMetaData.BOMB_CLASSIFICATION);

		VeriCodeFieldLabelText.text = string.Format("Manual version {0}\nverification code", ManualMetaData.BOMB_CLASSIFICATION);

		SetupButtons(GetComponent<Selectable>());

		for (int i = 0; i < DigitBackings.Length; i++)
		{
			DigitBackings[i].Opacity = DigitBackings[i].MinOpacity;
			DigitBackings[i].SetAnimation(VerificationDigitBacking.AnimationState.Idle);
		}

		CorrectBacking.gameObject.SetActive(false);
	}

	protected void SetupButtons(Selectable buttonParent)
	{
		// Children 0 to 8 map to digits 1 to 9, child 10 to digit 0, 11 to delete, 13 to learn
		// more and 14 to submit. Copying i into index gives each closure its own value instead of
		// the single shared loop variable.
		for (int i = 0; i < 9; i++)
		{
			int index = i + 1;
			buttonParent.Children[i].OnInteract += delegate() {
				AddDigit(index);
				return false;
			};
		}

		buttonParent.Children[10].OnInteract += delegate() {
			AddDigit(0);
			return false;
		};

		buttonParent.Children[11].OnInteract += delegate() {
			RemoveDigit();
			return false;
		};

		buttonParent.Children[13].OnInteract += delegate() {
			LearnMore();
			return false;
		};

		buttonParent.Children[14].OnInteract += delegate() {
			Submit();
			return false;
		};

		lastSelectionIndex = buttonParent.DefaultSelectableIndex;
	}

	/// <summary>
	/// The entry is always emptied once the screen has finished entering.
	/// </summary>
	public override void EnterScreenComplete()
	{
		ClearDigits();
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();

		KTInputManager.Instance.Select(GetComponent<Selectable>().Children[lastSelectionIndex]);
	}

	public override void ReleaseSelection()
	{
		base.ReleaseSelection();

		// Finds the currently selected child, so SetupSelection can restore it later.
		Selectable[] selectables = GetComponent<Selectable>().Children;
		Selectable cur = KTInputManager.Instance.GetCurrentSelectable();
		for (int i = 0; i < selectables.Length; i++)
		{
			if (cur == selectables[i])
			{
				lastSelectionIndex = i;
				break;
			}
		}

		KTInputManager.Instance.RootSelectable = null;
	}

	protected override void Update()
	{
		base.Update();

		// For input other than mouse or gaze, input that MenuManager counts as incorrect pushes
		// the controls screen.
		if (KTInputManager.Instance.CurrentControlType != ControlType.Mouse && KTInputManager.Instance.CurrentControlType != ControlType.Gaze && selectionActive && MenuManager.WasIncorrectInput(true))
		{
			MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsScreen, MenuManager.TransitionType.Push);
		}

		if (selectionActive)
        {
			KeyCode[] numberKeyCodes = new KeyCode[] {
				KeyCode.Alpha0,
				KeyCode.Alpha1,
				KeyCode.Alpha2,
				KeyCode.Alpha3,
				KeyCode.Alpha4,
				KeyCode.Alpha5,
				KeyCode.Alpha6,
				KeyCode.Alpha7,
				KeyCode.Alpha8,
				KeyCode.Alpha9
			};

			// Array position equals the digit, so Alpha3 at index 3 adds 3. The keypad loop below
			// uses the same mapping.
			for (int i = 0; i < numberKeyCodes.Length; i++)
			{
				if (Input.GetKeyDown(numberKeyCodes[i]))
				{
					AddDigit(i);
				}
			}

			KeyCode[] numpadKeyCodes = new KeyCode[] {
				KeyCode.Keypad0,
				KeyCode.Keypad1,
				KeyCode.Keypad2,
				KeyCode.Keypad3,
				KeyCode.Keypad4,
				KeyCode.Keypad5,
				KeyCode.Keypad6,
				KeyCode.Keypad7,
				KeyCode.Keypad8,
				KeyCode.Keypad9
			};

			for (int i = 0; i < numpadKeyCodes.Length; i++)
			{
				if (Input.GetKeyDown(numpadKeyCodes[i]))
				{
					AddDigit(i);
				}
			}

			if (Input.GetKeyDown(KeyCode.Return))
			{
				Submit();
			}

			if (Input.GetKeyDown(KeyCode.Backspace))
			{
				RemoveDigit();
			}
		}
	}

	protected void LearnMore()
	{
		MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", transform);

		MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.LearnMoreScreen, MenuManager.TransitionType.Push);
	}

	/// <summary>
	/// Empty slots add nothing, so a partial entry produces a shorter string that fails the
	/// comparison.
	/// </summary>
	protected void Submit()
	{
		string code = string.Empty;
		foreach (TMPro.TextMeshPro textField in Digits)
			code += textField.text;

		CheckCode(code);
	}

	protected void ClearDigits()
	{
		currentDigit = 0;

		foreach (TMPro.TextMeshPro textField in Digits)
        {
			textField.text = string.Empty;
		}

		foreach (VerificationDigitBacking digitBacking in DigitBackings)
        {
			digitBacking.Opacity = digitBacking.MinOpacity;
			digitBacking.SetAnimation(VerificationDigitBacking.AnimationState.Idle);
		}

		// After clearing, the first slot fades in to mark it as the cursor.
		DigitBackings[0].SetAnimation(VerificationDigitBacking.AnimationState.FadeIn);
	}

	/// <summary>
	/// Fills the slot at the cursor, shows it at full opacity and fades in the next slot. Once
	/// every slot is filled, further presses still play the sound but change nothing, because the
	/// cursor is incremented and then clamped back to Digits.Length. Example with four slots:
	/// cursor 3 fills the last slot and moves to 4, and another press leaves it at 4.
	/// </summary>
	public void AddDigit(int num)
	{
		MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", transform);

		if (currentDigit < Digits.Length)
        {
			Digits[currentDigit].text = string.Empty + num;
			DigitBackings[currentDigit].SetAnimation(VerificationDigitBacking.AnimationState.Idle);
			DigitBackings[currentDigit].Opacity = DigitBackings[currentDigit].MaxOpacity;
		}

		currentDigit++;

		if(currentDigit < Digits.Length)
		{
			DigitBackings[currentDigit].SetAnimation(VerificationDigitBacking.AnimationState.FadeIn);
		}

		if (currentDigit > Digits.Length)
        {
			currentDigit = Digits.Length;
        }
	}

	/// <summary>
	/// Moves the cursor back one slot, resetting the slot it leaves, fading out the slot it lands
	/// on and erasing that slot's text. Example: cursor 2 resets backing 2, moves to 1, fades
	/// backing 1 and clears digit 1. At cursor 0 the cursor stays at 0 and the first slot is
	/// cleared. At Digits.Length the reset is skipped, since there is no backing past the end.
	/// </summary>
	public void RemoveDigit()
	{
		MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", transform);

		if(currentDigit > 0 && currentDigit < DigitBackings.Length)
        {
			DigitBackings[currentDigit].SetAnimation(VerificationDigitBacking.AnimationState.Idle);
			DigitBackings[currentDigit].Opacity = DigitBackings[currentDigit].MinOpacity;
		}

		currentDigit--;

		if (currentDigit >= 0)
		{
			DigitBackings[currentDigit].SetAnimation(VerificationDigitBacking.AnimationState.FadeOut);
		}

		if (currentDigit < 0)
		{
			currentDigit = 0;
		}

		Digits[currentDigit].text = string.Empty;
	}

	public void CheckCode(string code)
	{
		if (code == ManualMetaData.LOCK_CODE)
		{
			CorrectCode();
		}
		else
		{
			IncorrectCode();
		}
	}

	/// <summary>
	/// Selection is released so the buttons take no input during the fade. Unlock runs when the
	/// tween from alpha 0 to 1 finishes after CorrectFadeTime seconds.
	/// </summary>
	protected void CorrectCode()
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("CorrectDigitalChime");

		ReleaseSelection();

		IncorrectBacking.Cancel();

		CorrectBacking.VertColor = new Color(1f, 1f, 1f, 0f);
		CorrectBacking.gameObject.SetActive(true);
		LeanTween.value(CorrectBacking.gameObject, delegate(float newValue) {
			CorrectBacking.VertColor = new Color(1f, 1f, 1f, newValue);
		}, 0f, 1f, CorrectFadeTime).setOnComplete(delegate() {
			Unlock();
		});
	}

	/// <summary>
	/// A wrong code wipes every digit and returns the cursor to the first slot.
	/// </summary>
	protected void IncorrectCode()
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("strike");

		ClearDigits();

		IncorrectBacking.Flash();
	}

	/// <summary>
	/// The unlock is recorded straight away, before the ExitDelay wait that precedes the screen
	/// change.
	/// </summary>
	protected void Unlock()
	{
		ProgressionManager.Instance.RecordUnlockedBombClass(ManualMetaData.BOMB_CLASSIFICATION);

		ReleaseSelection();

		StartCoroutine(Util.PerformDelegateAfterDelayRoutine(ExitDelay, delegate()
		{
			// Players who have not finished the controls tutorial go to its intro. Everyone else
			// leaves through the unlock state's exit transition.
			if (!ProgressionManager.Instance.HasCompletedControlsTutorial())
			{
				MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialIntro, MenuManager.TransitionType.Swap);
			}
			else
			{
				SceneManager.Instance.UnlockState.ExitTransition();
			}
		}));
	}

	/// <summary>
	/// Digit backing and error-flash animations are paused with the screen and resumed in Resume.
	/// </summary>
	public override void Pause()
	{
		base.Pause();

		foreach(VerificationDigitBacking backing in DigitBackings)
        {
			backing.Pause();
        }

		IncorrectBacking.Pause();
	}

	public override void Resume()
	{
		base.Resume();

		foreach (VerificationDigitBacking backing in DigitBackings)
		{
			backing.Resume();
		}

		IncorrectBacking.Resume();
	}
}
