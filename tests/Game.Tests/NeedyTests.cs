/*
 * Plays each needy module of a generated round (wires modules plus one needy) through simulated
 * frames and mouse clicks, checking when it comes on, how it is tended, and the strike it gives
 * when neglected. Each round is built by Mission, loaded by Start past the intro, and worked
 * through Focus, which picks up the bomb and selects the module before any click. Whether a needy
 * is on is read from its Animator's "isActive" flag, which WaitUntilActive polls. Bomb reads the
 * live gameplay state, so it only works after Start.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scenes;
using Assets.Scripts.Input;
using Assets.Scripts.Logging;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using BombGame;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The needy modules in a round with a wires module: when they first come on, and each one
	/// tended through clicks (reset) and neglected (a strike).
	/// </summary>
	public class NeedyTests : EngineTest
	{
		/// <summary>
		/// Path prefix of the bomb's visual children; module paths below add the cloned prefab
		/// names after it.
		/// </summary>
		const string Visual = "Bomb(Clone)/Visual/";

		[Fact]
		public void ANeedyComesOnAt90SecondsOrAfterTheOtherModulesChange()
		{
			Start(Mission(ComponentTypeEnum.NeedyKnob, 1));
			NeedyComponent needy = Object.FindObjectOfType<NeedyComponent>();
			while (Bomb.GetTimer().TimeElapsed < 89f) Play.Wait(1f);
			// The one-second steps stop with elapsed time from 89 up to just under 90, short of
			// the 90 s threshold, so the needy is off and its timer shows no digits.
			Assert.False(IsActive(needy));
			Assert.Equal("", Play.Text(Visual + "NeedyKnobModule(Clone)/NeedyTimer(Clone)/Digits"));
			// Another 1.5 s carries the clock past 90 s, the threshold the log line below reports.
			Play.Wait(1.5f);
			Assert.True(IsActive(needy));
			Assert.True(Play.Logged("Elapsed time >= secondsBeforeActivation (90 >= 90). Activating!"));
			// The countdown is read just after activation; the range leaves room for the part of
			// the 1.5 s that passed after it came on.
			Assert.InRange(int.Parse(Play.Text(Visual + "NeedyKnobModule(Clone)/NeedyTimer(Clone)/Digits")), 38, 40);
			Assert.Contains("needy_activated", MasterAudio.PlayedSounds);

			// A strike on another module may start it; a second change always does.
			EngineHost.Reset();
			// Cleared so the Logged checks below see only this second round's messages.
			Play.ClearLog();
			Start(Mission(ComponentTypeEnum.NeedyVentGas, 2));
			needy = Object.FindObjectOfType<NeedyComponent>();
			WireSetComponent wires = Object.FindObjectOfType<WireSetComponent>();
			for (int strikes = 1; strikes <= 2; strikes++)
			{
				Assert.False(IsActive(needy));
				Focus(wires.gameObject);
				// Offsets the solution by the strike number, so the two tries cut different wires:
				// with solution 2 of 4 wires, strike 1 cuts wire 3 and strike 2 cuts wire 0.
				int wrong = (RuleManager.Instance.WireRuleSet.GetSolutionIndex(wires) + strikes) % wires.WireCount;
				Play.Click(wires.wires[wrong].gameObject);
				Play.Wait(1f);
				Assert.Equal(strikes, Bomb.NumStrikes);
				// Stops at the first strike that brings the needy on, so one or two strikes are
				// made.
				if (IsActive(needy)) break;
			}
			Assert.True(IsActive(needy));
			// Coming on this early shows that the strikes, not the 90 s clock, started it.
			Assert.True(Bomb.GetTimer().TimeElapsed < 20f);
			Assert.True(Play.Logged("PlayerChangedBomb"));
			Assert.True(Play.Logged("Activating!"));
		}

		[Fact]
		public void TheVentIsAnsweredByItsQuestionAndStrikesWhenLeftUnanswered()
		{
			Start(Mission(ComponentTypeEnum.NeedyVentGas, 1));
			NeedyVentComponent vent = Object.FindObjectOfType<NeedyVentComponent>();
			WaitUntilActive(vent);
			Focus(vent.gameObject);
			string module = Visual + "NeedyVentModule(Clone)/";
			// The vent shows one of two questions; each branch answers the one on screen.
			if (vent.VentText.activeSelf)
			{
				// No to venting only shows the warning and asks again.
				Assert.True(Play.Shows("VENT GAS?"));
				Play.Click(module + "No");
				// After No, the warning shows for a while and then the question returns; the waits
				// straddle that change.
				Play.Wait(2f);
				Assert.True(Play.Shows("VENTING PREVENTS EXPLOSIONS"));
				Play.Wait(3f);
				Assert.True(Play.Shows("VENT GAS?"));
				Play.Click(module + "Yes");
				Play.Wait(1.2f);
				Assert.Equal("YES", Play.Text(module + "Screen/InputText"));
				Play.Wait(1.3f);
				Assert.True(Play.Shows("VENTING COMPLETE"));
			}
			else
			{
				Assert.True(Play.Shows("DETONATE?"));
				Play.Click(module + "No");
				Play.Wait(2f);
			}
			// Either correct answer switches it off with no strike and blanks its timer.
			Assert.False(IsActive(vent));
			Assert.Equal("", Play.Text(module + "NeedyTimer(Clone)/Digits"));
			Assert.Equal(0, Bomb.NumStrikes);

			// It comes back after its cooldown; left alone, its timer runs out.
			WaitUntilActive(vent);
			Assert.True(Play.Shows("VENT GAS?") || Play.Shows("DETONATE?"));
			// Waits long enough for the countdown to expire unanswered; exactly one strike should
			// then be recorded, attributed to the vent as a needy strike.
			Play.Wait(40.5f);
			Assert.False(Play.Shows("VENT GAS?") || Play.Shows("DETONATE?"));
			StrikeSource strike = Assert.Single(RecordManager.Instance.GetCurrentRecord().Strikes);
			Assert.Equal("NeedyVentComponent", strike.ModuleType);
			Assert.Equal(InteractionTypeEnum.Needy, strike.InteractionType);
		}

		[Fact]
		public void TheKnobPassesPointingWhereItsLightsSayAndStrikesOtherwise()
		{
			Start(Mission(ComponentTypeEnum.NeedyKnob, 1));
			NeedyKnobComponent knob = Object.FindObjectOfType<NeedyKnobComponent>();
			NeedyKnobRuleSet rules = RuleManager.Instance.NeedyKnobRuleSet;
			WaitUntilActive(knob);
			Play.Wait(5f);
			Focus(knob.gameObject);
			TurnTo(knob, rules.GetSolution(knob));
			// The knob points the way the lights name, read against the backing's turned "up".
			Direction relative = rules.Solutions[rules.LEDConfigurations.IndexOf(knob.LEDConfiguration)];
			// DeltaAngle wraps the difference into −180..180, so 350° against 10° counts as 20°
			// apart; both angles are compared to one decimal place.
			float expected = knob.RotationBacking.transform.localEulerAngles.y + Constants.EulerAngleFromRotation(relative);
			Assert.Equal(0f, Mathf.DeltaAngle(expected, knob.PointingKnob.transform.localEulerAngles.y), 1);
			// Confirms the backing has finished turning to its target before the knob is judged.
			Assert.Equal(0f, Mathf.DeltaAngle(Constants.EulerAngleFromRotation(knob.RotationBacking.TargetRotation), knob.RotationBacking.transform.localEulerAngles.y), 1);
			Assert.True(knob.LEDs.Where((led, i) => knob.LEDConfiguration[i]).All(led => led.PassLED.activeSelf));
			// Cleared so the "Pass" found below comes from this activation's timeout.
			Play.ClearLog();
			Play.Wait(35f);
			Assert.False(IsActive(knob));
			Assert.True(Play.Logged("Pass"));
			Assert.Equal(0, Bomb.NumStrikes);
			Assert.True(knob.LEDs.All(led => !led.PassLED.activeSelf));

			// Next time, one turn past the answer.
			WaitUntilActive(knob);
			Play.Wait(5f);
			TurnTo(knob, rules.GetSolution(knob));
			// One extra click moves the knob off the answer, so the timeout must strike.
			Play.Click(Play.PathOf(knob.PointingKnob.transform));
			Play.Wait(35f);
			StrikeSource strike = Assert.Single(RecordManager.Instance.GetCurrentRecord().Strikes);
			Assert.Equal("NeedyKnobComponent", strike.ModuleType);
			Assert.Equal(InteractionTypeEnum.Needy, strike.InteractionType);
		}

		/// <summary>The backing's next "up" may lie back from its last (Down, then Right, then Up).</summary>
		[Fact]
		public void TheKnobBackingTurnsBackAsWellAsOn()
		{
			// A bare Rotater needs no round; only its own turning is tested.
			Rotater backing = new GameObject("Backing").AddComponent<Rotater>();
			backing.RotationSpeed = 90f;
			foreach (Direction direction in new[] { Direction.Down, Direction.Right, Direction.Up, Direction.Left })
			{
				backing.TargetRotation = direction;
				// At 90°/s, 3.5 s allows 315°, enough even for a 270° turn in one direction.
				Play.Wait(3.5f);
				Assert.Equal(0f, Mathf.DeltaAngle(Constants.EulerAngleFromRotation(direction), backing.transform.localEulerAngles.y), 1);
			}
		}

		[Fact]
		public void HoldingTheLeverDischargesTheCapacitorWhichPopsWhenLeftFull()
		{
			Start(Mission(ComponentTypeEnum.NeedyCapacitor, 1));
			NeedyDischargeComponent capacitor = Object.FindObjectOfType<NeedyDischargeComponent>();
			DeathBar bar = capacitor.DeathBarParent.DeathBar;
			WaitUntilActive(capacitor);
			// The bar starts near empty on activation and is near half full 20 s later.
			Assert.True(bar.Value < 0.05f);
			Play.Wait(20f);
			Assert.InRange(bar.Value, 0.45f, 0.55f);

			Focus(capacitor.gameObject);
			// Holding the lever for 6 s drains the charge; the needy timer then reads 39 to 41.
			Play.Click(Visual + "NeedyCapacitorModule(Clone)/Lever", 6f);
			Assert.True(bar.Value < 0.05f, "charge after holding: " + bar.Value);
			Assert.InRange(int.Parse(Play.Text(Visual + "NeedyCapacitorModule(Clone)/NeedyTimer(Clone)/Digits")), 39, 41);
			Assert.Equal(0, Bomb.NumStrikes);

			// Left alone it charges up, strikes and pops, and never comes on again.
			Play.Wait(41f);
			StrikeSource strike = Assert.Single(RecordManager.Instance.GetCurrentRecord().Strikes);
			Assert.Equal("NeedyDischargeComponent", strike.ModuleType);
			Assert.Equal(InteractionTypeEnum.Needy, strike.InteractionType);
			Assert.False(capacitor.Capacitor.IntactCapacitor.activeSelf);
			Assert.True(capacitor.Capacitor.ExplodedCapacitor.activeSelf);
			Assert.Contains("capacitorpop", MasterAudio.PlayedSounds);
			// A further minute without reactivation or a second strike shows it stays off after
			// popping.
			Play.Wait(60f);
			Assert.False(IsActive(capacitor));
			Assert.Equal(1, Bomb.NumStrikes);
		}

		static Bomb Bomb { get { return SceneManager.Instance.GameplayState.Bomb; } }

		static bool IsActive(NeedyComponent needy)
		{
			return needy.GetComponent<Animator>().GetBool("isActive");
		}

		static void WaitUntilActive(NeedyComponent needy)
		{
			// Polls for up to 120 one-second steps, then fails the test if it is still off.
			for (int i = 0; i < 120 && !IsActive(needy); i++) Play.Wait(1f);
			Assert.True(IsActive(needy));
		}

		/// <summary>Clicks the knob until it points the given way.</summary>
		static void TurnTo(NeedyKnobComponent knob, Direction direction)
		{
			// Capped at four clicks; the assert below fails if the knob still points elsewhere.
			for (int i = 0; i < 4 && knob.PointingKnob.CurrentRotation != direction; i++)
			{
				Play.Click(Play.PathOf(knob.PointingKnob.transform));
				Play.Wait(0.2f);
			}
			Assert.Equal(direction, knob.PointingKnob.CurrentRotation);
		}

		/// <summary>A round of a needy and wires modules, on the front face, ten minutes long.</summary>
		static Mission Mission(ComponentTypeEnum needy, int wires)
		{
			Mission mission = ScriptableObject.CreateInstance<Mission>();
			mission.name = "needytest";
			// Ten minutes, three strikes, and only the front face, so every module is reachable
			// without turning the bomb.
			mission.GeneratorSetting = new GeneratorSetting { TimeLimit = 600f, NumStrikes = 3, FrontFaceOnly = true };
			mission.GeneratorSetting.ComponentPools.Add(new ComponentPool { Count = wires, ComponentTypes = new List<ComponentTypeEnum> { ComponentTypeEnum.Wires } });
			mission.GeneratorSetting.ComponentPools.Add(new ComponentPool { Count = 1, ComponentTypes = new List<ComponentTypeEnum> { needy } });
			return mission;
		}

		/// <summary>
		/// As GameplayTests, with the logging the loading scene sets up: the gameplay scene with the
		/// mission, past the intro, by mouse.
		/// </summary>
		static void Start(Mission mission)
		{
			// Sets up the log appender that Play.Log and Play.Logged read.
			LogMan.SetupLogging();
			GameScenes.Register();
			EngineHost.RegisterScene("gameplayScene", () => GameplayScenes.BuildGameplayScene(mission));
			// The scene manager needs the loading scene's input prefab, since this start skips
			// that scene.
			new GameObject("SceneManager").AddComponent<SceneManager>().InputManagerPrefab = LoadingScene.InputManagerPrefab();
			GameplayState.MissionToLoad = null;
			GameplayState.FreeplaySettings = null;
			Application.LoadLevel("gameplayScene");
			Play.Frames(1);
			// One frame starts the load; 8.5 s carries it past the intro.
			Play.Wait(8.5f);
			// Switches to mouse control so Play.Click's mouse events drive selection.
			KTInputManager.Instance.SetControlType(ControlType.Mouse);
		}


		/// <summary>Picks the bomb up if it is not held and brings the module before the eyes.</summary>
		static void Focus(GameObject module)
		{
			// Clicks the bomb only if nothing is held.
			if (KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == null)
			{
				Play.Click(Bomb.gameObject);
				Play.Wait(0.5f);
			}
			// Selects the module only if it is not already the current parent.
			if (KTInputManager.Instance.SelectableManager.GetCurrentParent() != module.GetComponent<Selectable>())
			{
				Play.Click(module);
				Play.Wait(0.5f);
			}
		}
	}
}
