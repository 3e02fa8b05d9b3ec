/*
 * Plays rounds of a wires-only mission through the real loading and gameplay scenes with mouse
 * clicks and pad presses. It checks the bomb, timer, strikes, round record, music and lighting
 * that follow. WiresMission builds the mission, Start boots the scene manager and loads a scene,
 * and Cut picks up the bomb, focuses a module and cuts a wire chosen from the wire rule set. Bomb,
 * WiresMission, Start, Cut and Modules are internal, so other test classes can reuse them. Layout
 * turns a generated bomb into a string, which lets bombs from different seeds be compared.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scenes;
using Assets.Scripts.Input;
using Assets.Scripts.Manual;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A round in the gameplay scene: the bomb from its seed, the intro and the timer, wires cut by
	/// mouse, strikes, defusal, time out, the round's record and the pacing events.
	/// </summary>
	public class GameplayTests : EngineTest
	{
		const string Timer = "Bomb(Clone)/Visual/TimerModule(Clone)/Display";

		[Fact]
		public void SameSeedGivesTheSameBomb()
		{
			GameScenes.Register();
			// The generator is used directly, without loading a scene.
			GameplayScenes.ConfigurePrefabs(new GameObject("Prefabs").AddComponent<Prefabs>());
			BombGenerator generator = Object.Instantiate(Prefabs.Instance.BombGenerator) as BombGenerator;
			HoldableSpawnPoint spawn = new GameObject("Spawn").AddComponent<HoldableSpawnPoint>();
			GeneratorSetting settings = WiresMission(300f, 4, false).GeneratorSetting;
			// Turning FrontFaceOnly off lets modules go on both faces.
			settings.FrontFaceOnly = false;

			// Layout destroys each bomb after describing it, so every CreateBomb call starts from
			// the same spawn with nothing left over.
			string first = Layout(generator.CreateBomb(settings, spawn, 42));
			string second = Layout(generator.CreateBomb(settings, spawn, 42));
			string other = Layout(generator.CreateBomb(settings, spawn, 7));

			Assert.Equal(first, second);
			Assert.NotEqual(first, other);
			// Each wires module shows up as one "Wires@" entry, four in all.
			Assert.Equal(4, first.Split(' ').Count(part => part.StartsWith("Wires@")));
		}

		[Fact]
		public void TheLoadingSceneLeadsToARoundWhoseTimerRunsOutAndExplodesTheBomb()
		{
			Start(WiresMission(20f, 1, false), "gameplayLoadingScene");
			// Waits at most 600 frames for the loading scene to switch to the gameplay scene.
			for (int i = 0; i < 600 && Application.loadedLevelName != "gameplayScene"; i++)
			{
				Play.Frames(1);
			}
			Assert.NotNull(Bomb);
			// Play.Text gives null here, just after the switch.
			Assert.Null(Play.Text(Timer));

			Play.Wait(7f);
			// After 7 s the timer still shows the whole 20 s, and 5.5 s later it shows 15, so the
			// countdown has begun.
			Assert.Equal("00:20", Play.Text(Timer));
			Play.Wait(5.5f);
			Assert.Equal("00:15", Play.Text(Timer));

			// Sixteen more seconds is past the 15 s left, so the timer runs out.
			Play.Wait(16f);
			GameRecord record = RecordManager.Instance.GetCurrentRecord();
			Assert.True(Bomb.HasDetonated);
			Assert.Equal(GameResultEnum.ExplodedDueToTime, record.Result);
			Assert.Equal(0f, record.TimeRemaining);
		}

		[Fact]
		public void ThreeWrongCutsExplodeTheBomb()
		{
			Start(WiresMission(300f, 3, false));
			WireSetComponent[] modules = Modules();

			// Offsets 1 and 2 cut wires other than the answer, giving two strikes.
			Cut(modules[0], 1);
			Cut(modules[0], 2);
			Assert.Equal(2, Bomb.NumStrikes);
			Assert.False(Bomb.HasDetonated);
			float before = Bomb.GetTimer().TimeRemaining;
			Play.Wait(2f);
			// Over 2 s the timer loses 3 s, so with two strikes it runs 1.5 times as fast.
			Assert.Equal(3f, before - Bomb.GetTimer().TimeRemaining, 2);
			// The third strike matches the mission's NumStrikes of 3 and explodes the bomb.
			Cut(modules[1], 1);

			Assert.True(Bomb.HasDetonated);
			Assert.DoesNotContain(modules, m => m.IsSolved);
			Assert.Equal(GameResultEnum.ExplodedDueToStrikes, RecordManager.Instance.GetCurrentRecord().Result);
			Assert.Equal(3, RecordManager.Instance.GetCurrentRecord().Strikes.Length);
		}

		[Fact]
		public void TheDPadReachesEveryWireInOrder()
		{
			Start(WiresMission(300f, 1, false));
			// The first press takes the gamepad into use; the next two pick the bomb up and go into the module.
			for (int i = 0; i < 3; i++)
			{
				Play.Pad("Action1");
				Play.Wait(0.5f);
			}
			List<string> reached = new List<string>();
			// Records the selected wire before each DPadDown, so the list holds the wires in the
			// order the pad reaches them.
			foreach (SnippableWire wire in Modules()[0].wires)
			{
				reached.Add(KTInputManager.Instance.GetCurrentSelectable().name);
				Play.Pad("DPadDown");
			}
			Assert.Equal(Modules()[0].wires.Select(w => w.name), reached);
		}

		[Fact]
		public void SolvingEveryModuleDefusesTheBombAndRecordsTheRoundThenTheResultPlaysWinMusicAndASkipShowsTheBestTime()
		{
			ProgressionManager.Instance.RecordUnlockedBombClass(ManualMetaData.BOMB_CLASSIFICATION);
			ProgressionManager.Instance.RecordHasCompletedControlsTutorial();
			Start(WiresMission(300f, 3, false));
			WireSetComponent[] modules = Modules();

			// One wrong cut first, so the record has exactly one strike to check.
			Cut(modules[0], 1);
			foreach (WireSetComponent module in modules)
			{
				Assert.False(Bomb.IsSolved());
				Cut(module, 0);
				Assert.True(module.IsSolved);
			}

			Assert.True(Bomb.IsSolved());
			Assert.False(Bomb.HasDetonated);
			GameRecord record = RecordManager.Instance.GetCurrentRecord();
			Assert.Equal("wirestest", record.MissionID);
			Assert.Equal(GameResultEnum.Defused, record.Result);
			// The record keeps the time left at the moment of defusal, equal to within two
			// decimals.
			Assert.Equal(Bomb.GetTimer().TimeRemaining, record.TimeRemaining, 2);
			StrikeSource strike = Assert.Single(record.Strikes);
			Assert.Equal("WireSetComponent", strike.ModuleType);
			Assert.Equal(InteractionTypeEnum.CutWire, strike.InteractionType);
			string shown = Play.Text(Timer);
			// The text stays the same over 2 s, so the timer stopped at defusal.
			Play.Wait(2f);
			Assert.Equal(shown, Play.Text(Timer));

			// Four more seconds lets the result play out until the win playlist is on.
			Play.Wait(4f);
			Assert.Equal("PostGameWin", Object.FindObjectOfType<MusicController>().GetComponent<PlaylistController>().CurrentPlaylist.playlistName);

			// A press skips the reveal to the whole page: the first defusal is the best, starred.
			const string Page = "SetupState/SetupRoom(Clone)/BombBinder/ResultDefused/";
			Play.Click(Page + "Continue");
			Assert.EndsWith("*", Play.Text(Page + "RemainingTime"));
			Assert.Equal("New Best Time!", Play.Text(Page + "NewBestTime"));
		}

		[Fact]
		public void TheRoundsMusicBeginsWithItsFirstSongAndAStingerLeadsIntoTheLast()
		{
			Start(WiresMission(40f, 1, false));
			// A 40 s round, short enough for the stinger to come within 7 s.
			PlaylistController music = SceneManager.Instance.GameplayState.MusicController.GetComponent<PlaylistController>();
			Assert.EndsWith(" 1", music.CurrentSongName);

			Play.Wait(7f);
			Assert.Contains("music_stinger", MasterAudio.PlayedSounds);
			Assert.EndsWith(" 1", music.CurrentSongName);
			Play.Wait(3f);
			// After the stinger the playlist has moved to the song whose name ends in 4.
			Assert.EndsWith(" 4", music.CurrentSongName);
		}

		[Fact]
		public void PacingTurnsTheLightsOutAndBackOnOnlyWhenEnabled()
		{
			Assert.Equal(new[] { "LightsOn", "Emergency", "LightsOn" }, LightingDuringRound(true));
			// Resets the engine so the second round starts fresh within the same test.
			EngineHost.Reset();
			Assert.Equal(new[] { "LightsOn" }, LightingDuringRound(false));
		}

		/// <summary>The room's lighting configurations, in order, over the first 95 s of a round.</summary>
		List<string> LightingDuringRound(bool pacing)
		{
			Start(WiresMission(300f, 1, pacing));
			LightmapRoom room = Object.FindObjectOfType<LightmapRoom>();
			GameObject glow = GameObject.Find("EmergencyLight/Glow");
			List<string> configs = new List<string>();
			// Samples once a second for 95 s and adds a config only when it differs from the last,
			// so ["LightsOn", "Emergency", "LightsOn"] means off once and back on once.
			for (int i = 0; i < 95; i++)
			{
				string config = room.CurrentLightingConfig.Name;
				if (configs.Count == 0 || configs[configs.Count - 1] != config) configs.Add(config);
				// The emergency glow is drawn exactly while the room lights are off.
				Assert.Equal(!room.LightsOn, glow.GetComponent<Renderer>().enabled);
				Play.Wait(1f);
			}
			return configs;
		}

		internal static Bomb Bomb { get { return SceneManager.Instance.GameplayState.Bomb; } }

		internal static Mission WiresMission(float time, int modules, bool pacing)
		{
			Mission mission = ScriptableObject.CreateInstance<Mission>();
			// This name is what the round record keeps as its MissionID.
			mission.name = "wirestest";
			mission.PacingEventsEnabled = pacing;
			mission.GeneratorSetting = new GeneratorSetting { TimeLimit = time, NumStrikes = 3, FrontFaceOnly = true };
			// One pool holds all the modules, each one a wires module.
			mission.GeneratorSetting.ComponentPools.Add(new ComponentPool { Count = modules, ComponentTypes = new List<ComponentTypeEnum> { ComponentTypeEnum.Wires } });
			return mission;
		}

		/// <summary>
		/// As mainScene would: the scene manager, then the gameplay scene with the mission as its
		/// own; past the 8 s intro (from the gameplay scene), with the mouse in control.
		/// </summary>
		internal static void Start(Mission mission, string scene = "gameplayScene")
		{
			// What the loading scene's boot does first.
			Assets.Scripts.Logging.LogMan.SetupLogging();
			// Services and the demo manager are set up here as in a real boot, before the scene
			// manager exists.
			Assets.Scripts.Services.AbstractServices.Instance.Initialize();
			Assets.Scripts.DemoManager.Instance.Initialize();
			GameScenes.Register();
			EngineHost.RegisterScene("gameplayScene", () => GameplayScenes.BuildGameplayScene(mission));
			GameObject manager = new GameObject("SceneManager");
			manager.AddComponent<SceneManager>().InputManagerPrefab = LoadingScene.InputManagerPrefab();
			GameplayState.MissionToLoad = null;
			GameplayState.FreeplaySettings = null;
			Application.LoadLevel(scene);
			Play.Frames(1);
			// Only a direct gameplay load waits out the intro; on the loading-scene path the
			// caller waits itself.
			if (scene == "gameplayScene")
			{
				Play.Wait(8.5f);
			}
			KTInputManager.Instance.SetControlType(ControlType.Mouse);
		}

		internal static WireSetComponent[] Modules()
		{
			return Object.FindObjectsOfType<WireSetComponent>();
		}

		/// <summary>
		/// Picks the bomb up (if it is not held), focuses the module and cuts a wire: the answer,
		/// or the one the given number of places after it.
		/// </summary>
		internal static void Cut(WireSetComponent module, int offset)
		{
			if (KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == null)
			{
				Play.Click(Bomb.gameObject);
				Play.Wait(0.5f);
			}
			if (KTInputManager.Instance.SelectableManager.GetCurrentParent() != module.GetComponent<Selectable>())
			{
				Play.Click(module.gameObject);
				Play.Wait(0.5f);
			}
			// The wire index wraps: with 4 wires, an answer of 3 and an offset of 2 cut wire 1;
			// offset 0 cuts the answer.
			int answer = RuleManager.Instance.WireRuleSet.GetSolutionIndex(module);
			Play.Click(module.wires[(answer + offset) % module.WireCount].gameObject);
		}


		/// <summary>Each placed component's type, face and slot position, and the serial number.</summary>
		static string Layout(Bomb bomb)
		{
			// Each component's type and local slot position, in the bomb's component order,
			// followed by the serial.
			string layout = string.Join(" ", bomb.BombComponents.Select(c => c.ComponentType + "@" + c.transform.localPosition));
			layout += " " + bomb.WidgetManager.GetBehavior<SerialNumber>().Serial;
			// Destroyed at once, so the caller can generate the next bomb with the same generator
			// and spawn.
			Object.DestroyImmediate(bomb.gameObject);
			return layout;
		}
	}
}
