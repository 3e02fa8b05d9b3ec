/*
 * Plays the big button, keypad and Simon modules in a live round with simulated mouse input, and
 * checks each one's strikes and solves against the rule sets that RuleManager holds. The button
 * tests overwrite those rules, while the keypad and Simon tests read them to work out the right
 * input. Start builds a one-mission round and waits into it. Focus must come before any click,
 * because it picks the bomb up and zooms into the module. HoldAndRelease, Push and NextFlash then
 * play the input. The last test generates each rule set straight from a seed and checks that it
 * repeats and keeps its shape.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scenes;
using Assets.Scripts.Input;
using Assets.Scripts.Logging;
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using BombGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The big button, the keypad and Simon on a bomb, worked with the mouse; and their rule sets.
	/// </summary>
	public class ButtonKeypadSimonTests : EngineTest
	{
		/// <summary>
		/// HoldAndRelease polls this display's text for the release digit.
		/// </summary>
		const string Timer = "Bomb(Clone)/Visual/TimerModule(Clone)/Display";

		[Fact]
		public void TheBigButtonWantsATapOrAHoldReleasedOnTheStripsDigit()
		{
			// Five allowed strikes let the three deliberate strikes below happen without a
			// detonation, and 8.5 s puts the round past its intro.
			Start(Mission(5, ComponentTypeEnum.BigButton, ComponentTypeEnum.BigButton), 8.5f);
			ButtonComponent[] modules = Object.FindObjectsOfType<ButtonComponent>();
			// Both modules are big buttons, so whichever order FindObjectsOfType returns works for
			// either role.
			ButtonComponent held = modules[0], tapped = modules[1];
			ButtonRuleSet rules = RuleManager.Instance.ButtonRuleSet;
			// Used below to build a first rule whose vowel condition never matches this bomb's
			// serial.
			bool vowel = Bomb.WidgetManager.GetBehavior<SerialNumber>().HasVowel();
			// The labels are on screen, as `look` shows them.
			Assert.All(modules, m => Assert.True(m.button.text.renderer.enabled && m.button.text.text == m.ButtonInstruction.ToString().ToUpper()));

			// The first rule is for the other kind of serial, the second holds this colour and label.
			rules.PressRules = new List<ButtonRuleSet.PressRule>
			{
				new ButtonRuleSet.PressRule { SerialHasVowel = !vowel, Hold = false },
				new ButtonRuleSet.PressRule { Color = held.ButtonColor, Instruction = held.ButtonInstruction, Hold = true },
				new ButtonRuleSet.PressRule { Hold = false }
			};
			// A click holds for 0 s, so it is a tap; with a hold rule matching, it strikes, and
			// the strip never lights.
			Focus(held);
			Play.Click(held.button.gameObject, 0f);
			Assert.Equal(1, Bomb.NumStrikes);
			Assert.True(held.LED_Off.activeSelf);

			// The first hold is released on a frame without the digit, which is the second strike;
			// the next hold waits for the digit and solves.
			HoldAndRelease(held, shown => !shown);
			Assert.Equal(2, Bomb.NumStrikes);
			HoldAndRelease(held, shown => shown);
			Assert.True(held.IsSolved);
			// The strip goes dark again once the module is solved.
			Assert.True(held.LED_Off.activeSelf);

			// A label the button does not have: the catch-all asks for a tap.
			ButtonInstruction other = (ButtonInstruction)(((int)tapped.ButtonInstruction + 1) % 4);
			rules.PressRules = new List<ButtonRuleSet.PressRule>
			{
				new ButtonRuleSet.PressRule { Instruction = other, Hold = true },
				new ButtonRuleSet.PressRule { Hold = false }
			};
			// Focus zooms out of the solved button into the other one, because the current parent
			// differs.
			Focus(tapped);
			// Releasing on the first check, right after the strip lights, is a hold where the
			// catch-all wants a tap, so this is the third strike, still under the limit of five.
			HoldAndRelease(tapped, shown => true);
			Assert.Equal(3, Bomb.NumStrikes);
			Play.Click(tapped.button.gameObject, 0f);
			Assert.True(tapped.IsSolved);
			Assert.True(Bomb.IsSolved());
			// One "Pass" line is logged for each solved module.
			Assert.Equal(2, Play.Log().Count(m => m == "Pass"));
		}

		[Fact]
		public void TheKeypadTakesItsSymbolsInTheOrderOfTheirList()
		{
			Start(Mission(3, ComponentTypeEnum.Keypad), 8.5f);
			KeypadComponent module = Object.FindObjectOfType<KeypadComponent>();
			// Reads the labels of Button1 to Button4; the test takes module.buttons[i] to be the
			// button showing shown[i].
			string[] shown = Enumerable.Range(1, 4).Select(i => Play.Text("Bomb(Clone)/Visual/KeypadModule(Clone)/Button" + i + "/Symbol")).ToArray();
			Assert.True(Play.Logged(string.Format("Symbols selected: \"{0}\", \"{1}\", \"{2}\", \"{3}\"", shown)));
			// Exactly one list may contain all four shown symbols, or Assert.Single fails.
			List<string> list = Assert.Single(RuleManager.Instance.KeypadRuleSet.SymbolLists, l => shown.All(l.Contains));
			// Sorts button indices by their symbol's place in that list; list positions 5, 1, 6
			// and 3 give order [1, 3, 0, 2].
			int[] order = Enumerable.Range(0, 4).OrderBy(i => list.IndexOf(shown[i])).ToArray();

			Focus(module);
			// Pushing the second symbol first strikes, and the button springs back up.
			Push(module, order[1]);
			Assert.Equal(1, Bomb.NumStrikes);
			Assert.False(module.buttons[order[1]].IsStayingDown);
			Push(module, order[0]);
			// A second push on a button already down adds no strike, since the count is still 1
			// until order[3] below.
			Push(module, order[0]);
			Assert.True(module.buttons[order[0]].IsStayingDown);
			Push(module, order[3]);
			Assert.Equal(2, Bomb.NumStrikes);
			// After the strike, the earlier correct press still counts, so the sequence goes on
			// from order[1].
			Push(module, order[1]);
			Push(module, order[2]);
			Assert.False(module.IsSolved);
			Push(module, order[3]);

			Assert.True(module.IsSolved);
			Assert.True(module.buttons.All(b => b.IsStayingDown));
			Assert.Equal(2, Bomb.NumStrikes);
			Assert.True(Play.Logged("Pass"));
		}

		[Fact]
		public void SimonStrikesBeforeItIsActiveThenWantsTheColoursItsRulesMapTheFlashesTo()
		{
			// Only 1 s into the round the module is not active yet, and a press then is a strike.
			Start(Mission(3, ComponentTypeEnum.Simon), 1f);
			SimonComponent module = Object.FindObjectOfType<SimonComponent>();
			Focus(module);
			Assert.False(module.IsActive);
			Play.Click(module.buttons[0].gameObject, 0f);
			Assert.Equal(1, Bomb.NumStrikes);

			SimonRuleSet rules = RuleManager.Instance.SimonRuleSet;
			SerialNumber serial = Bomb.WidgetManager.GetBehavior<SerialNumber>();
			bool struck = false;
			// Stage n replays n flashes; each pass of the loop watches a whole replay, then
			// answers it.
			for (int stage = 1; !module.IsSolved; stage++)
			{
				// Caps the loop so a module that never solves fails the test instead of hanging.
				Assert.True(stage <= 5, "Simon wants more than five stages");
				// ToArray forces all of the stage's flashes to be seen before any answer is
				// clicked.
				int[] flashes = Enumerable.Range(0, stage).Select(i => NextFlash(module)).ToArray();
				foreach (int flash in flashes)
				{
					// The map is looked up again for every flash because it depends on the current
					// strike count, which the wrong press changes.
					int answer = rules.GetSolutionMap(serial, Bomb.NumStrikes)[flash];
					if (!struck && stage == 2)
					{
						// A wrong colour strikes and the stage starts again with the next replay.
						Play.Click(module.buttons[(answer + 1) % 4].gameObject, 0f);
						Assert.Equal(2, Bomb.NumStrikes);
						struck = true;
						// With the loop's stage++, this repeats stage 2; the break drops the rest
						// of this replay's flashes.
						stage--;
						break;
					}
					Play.Click(module.buttons[answer].gameObject, 0f);
				}
			}

			Assert.True(struck);
			Assert.Equal(2, Bomb.NumStrikes);
			Assert.True(Play.Logged("Pass"));
			Assert.True(Play.Logged("Solve Progress: 0"));
		}

		/// <summary>Simon's tone generator plays tunes; once one has ended, a single frequency still sounds.</summary>
		[Fact]
		public void AToneGeneratorSoundsAFrequencyAfterItsTuneHasEnded()
		{
			GameObject speaker = new GameObject("Speaker");
			speaker.AddComponent<AudioSource>();
			ToneGenerator tone = speaker.AddComponent<ToneGenerator>();
			// Plays a one-note tune and waits a second for it to finish before asking for a single
			// frequency.
			tone.PlayTune(new[] { ToneGenerator.C });
			Play.Wait(1f);
			tone.PlayFrequency(ToneGenerator.A);
			Play.Wait(0.5f);
			Assert.Equal(ToneGenerator.A, tone.frequency);
			Assert.True(tone.audio.enabled);
		}

		[Fact]
		public void EachRuleSetIsTheSameForASeedAndKeepsItsShape()
		{
			ButtonRuleSet button = (ButtonRuleSet)new ButtonRuleSetGenerator().GenerateRuleSet(RuleManager.DEFAULT_SEED);
			ButtonRuleSet buttonAgain = (ButtonRuleSet)new ButtonRuleSetGenerator().GenerateRuleSet(RuleManager.DEFAULT_SEED);
			ButtonRuleSet buttonOther = (ButtonRuleSet)new ButtonRuleSetGenerator().GenerateRuleSet(5);
			// Joins every press rule's fields and the release-digit table into one string, so two
			// rule sets compare as a whole.
			System.Func<ButtonRuleSet, string> describe = r => string.Join(";", r.PressRules.Select(p => p.Color + "," + p.Instruction + "," + p.SerialHasVowel + "," + p.Hold))
				+ string.Join(";", r.ReleaseDigits.Select(d => d.Key + "=" + d.Value));
			Assert.Equal(describe(button), describe(buttonAgain));
			// A different seed is expected to give different rules.
			Assert.NotEqual(describe(button), describe(buttonOther));
			ButtonRuleSet.PressRule last = button.PressRules.Last();
			// The last press rule has no condition, so it catches any button the earlier rules
			// miss.
			Assert.True(last.Color == null && last.Instruction == null && last.SerialHasVowel == null);
			// One release digit for each of four strip colours.
			Assert.Equal(4, button.ReleaseDigits.Count);

			KeypadRuleSet keypad = (KeypadRuleSet)new KeypadRuleSetGenerator().GenerateRuleSet(RuleManager.DEFAULT_SEED);
			KeypadRuleSet keypadAgain = (KeypadRuleSet)new KeypadRuleSetGenerator().GenerateRuleSet(RuleManager.DEFAULT_SEED);
			Assert.Equal(keypad.SymbolLists.SelectMany(l => l), keypadAgain.SymbolLists.SelectMany(l => l));
			// Every symbol comes from SymbolPool, and no list repeats a symbol.
			Assert.All(keypad.SymbolLists, l => Assert.True(l.All(SymbolPool.Symbols.Contains) && l.Distinct().Count() == l.Count));
			// Any two lists share at most three symbols, so four shown symbols can fit only one
			// list, as the keypad test relies on.
			foreach (List<string> a in keypad.SymbolLists)
				foreach (List<string> b in keypad.SymbolLists.Where(b => b != a))
					Assert.True(a.Count(b.Contains) <= 3);
			// Asks list 2 for four symbols; they must be distinct and all taken from that list.
			List<string> symbols = keypad.GetSymbols(2, 4);
			Assert.Equal(4, symbols.Distinct().Count());
			Assert.Subset(new HashSet<string>(keypad.SymbolLists[2]), new HashSet<string>(symbols));

			SimonRuleSet simon = (SimonRuleSet)new SimonRuleSetGenerator().GenerateRuleSet(RuleManager.DEFAULT_SEED);
			SimonRuleSet simonAgain = (SimonRuleSet)new SimonRuleSetGenerator().GenerateRuleSet(RuleManager.DEFAULT_SEED);
			Assert.Equal(simon.VowelMaps.Concat(simon.NoVowelMaps).SelectMany(m => m), simonAgain.VowelMaps.Concat(simonAgain.NoVowelMaps).SelectMany(m => m));
			// Each map is a permutation of the four button indices.
			Assert.All(simon.VowelMaps.Concat(simon.NoVowelMaps), m => Assert.Equal(new[] { 0, 1, 2, 3 }, m.OrderBy(i => i)));
			// No serial plate counts as no vowel; strike counts past the last map use the last one.
			Assert.Same(simon.NoVowelMaps[0], simon.GetSolutionMap(null, 0));
			Assert.Same(simon.NoVowelMaps[simon.NoVowelMaps.Count - 1], simon.GetSolutionMap(null, 7));
		}

		/// <summary>
		/// Read anew on every use, so each test sees the bomb of the round loaded most recently.
		/// </summary>
		static Bomb Bomb { get { return SceneManager.Instance.GameplayState.Bomb; } }

		/// <summary>
		/// Adds one pool of count 1 for each type given, so passing BigButton twice yields two
		/// button modules.
		/// </summary>
		static Mission Mission(int strikes, params ComponentTypeEnum[] types)
		{
			Mission mission = ScriptableObject.CreateInstance<Mission>();
			mission.name = "modulestest";
			// FrontFaceOnly keeps all modules on the front face.
			mission.GeneratorSetting = new GeneratorSetting { TimeLimit = 300f, NumStrikes = strikes, FrontFaceOnly = true };
			foreach (ComponentTypeEnum type in types)
			{
				mission.GeneratorSetting.ComponentPools.Add(new ComponentPool { Count = 1, ComponentTypes = new List<ComponentTypeEnum> { type } });
			}
			return mission;
		}

		/// <summary>
		/// The gameplay scene with the mission as its own, the given time into the round, with the
		/// mouse; logging set up as the loading scene does.
		/// </summary>
		static void Start(Mission mission, float seconds)
		{
			LogMan.SetupLogging();
			GameScenes.Register();
			// The scene builder must be registered before LoadLevel asks for "gameplayScene".
			EngineHost.RegisterScene("gameplayScene", () => GameplayScenes.BuildGameplayScene(mission));
			GameObject manager = new GameObject("SceneManager");
			manager.AddComponent<SceneManager>().InputManagerPrefab = LoadingScene.InputManagerPrefab();
			GameplayState.MissionToLoad = null;
			GameplayState.FreeplaySettings = null;
			Application.LoadLevel("gameplayScene");
			// One frame lets the level load before the round time starts being waited out.
			Play.Frames(1);
			Play.Wait(seconds);
			// The control type is set last, after the scene and its input manager have loaded.
			KTInputManager.Instance.SetControlType(ControlType.Mouse);
		}

		/// <summary>Picks the bomb up (if it is not held) and brings the module before the eyes.</summary>
		static void Focus(BombComponent module)
		{
			// Picks the bomb up only if nothing is held, then waits 0.5 s for the pickup to
			// settle.
			if (KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == null)
			{
				Play.Click(Bomb.gameObject, 0f);
				Play.Wait(0.5f);
			}
			// Clicks the module only when it is not the current parent, so a repeat Focus on the
			// same module does nothing.
			if (KTInputManager.Instance.SelectableManager.GetCurrentParent() != module.GetComponent<Selectable>())
			{
				Play.Click(module.gameObject, 0f);
				Play.Wait(0.5f);
			}
		}


		/// <summary>
		/// Holds the button until its strip lights, then on until the timer shows the strip colour's
		/// digit (or does not, as asked), and releases.
		/// </summary>
		static void HoldAndRelease(ButtonComponent module, System.Func<bool, bool> releaseWhenShown)
		{
			// Puts the cursor over the centre of the button's collider, and one frame lets the
			// hover register before the press.
			EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(module.button.GetComponentInChildren<Collider>().bounds.center));
			Play.Frames(1);
			EngineHost.PressMouseButton(0);
			// 0.6 s of holding turns the press into a hold and lights the strip, as the two
			// asserts check.
			Play.Wait(0.6f);
			Assert.True(module.IsHolding);
			Assert.False(module.LED_Off.activeSelf);
			// The digit is looked up by strip colour in the rule set the test is using.
			int digit = RuleManager.Instance.ButtonRuleSet.ReleaseDigits[module.IndicatorColor];
			// Polls every frame, for at most 600 frames, until the predicate on "timer text
			// contains the digit" is true; for digit 4 it looks for '4'. If time runs out it
			// releases anyway.
			for (int i = 0; i < 600 && !releaseWhenShown(Play.Text(Timer).Contains((char)('0' + digit))); i++)
			{
				Play.Frames(1);
			}
			EngineHost.ReleaseMouseButton(0);
			Play.Frames(1);
		}

		static void Push(KeypadComponent module, int index)
		{
			Play.Click(module.buttons[index].gameObject, 0f);
		}

		/// <summary>Waits for the next button to flash and tells its index.</summary>
		static int NextFlash(SimonComponent module)
		{
			Animator[] animators = module.buttons.Select(b => b.GetComponent<Animator>()).ToArray();
			foreach (Animator animator in animators)
			{
				// Resets old triggers so a flash set before this call is not taken for the next
				// one.
				animator.ResetTrigger("Flash");
			}
			for (int i = 0; i < 600; i++)
			{
				Play.Frames(1);
				// A set trigger reads as true through GetBool; FindIndex returns the first
				// flashing button in button order.
				int flashed = System.Array.FindIndex(animators, a => a.GetBool("Flash"));
				if (flashed >= 0)
				{
					return flashed;
				}
			}
			throw new Xunit.Sdk.XunitException("no button flashed");
		}
	}
}
