using System.Linq;
using Assets.Scenes;
using Assets.Scripts;
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BinderTests : EngineTest
	{
		const string Contents = "Room/BombBinder/Contents/Page(Clone)";
		const string Bar = "\u2588\u2588\u2588";

		/// <summary>
		/// The progress is read once from the data folder, and the missions are engine objects that
		/// EngineHost.Reset destroys: each test starts with both afresh.
		/// </summary>
		sealed class Progress : ProgressionManager
		{
			public static void Forget() { instance = null; }
		}

		sealed class Missions : MissionManager
		{
			public static void Forget() { instance = null; }
		}

		public BinderTests()
		{
			Progress.Forget();
			Missions.Forget();
		}

		public override void Dispose()
		{
			Progress.Forget();
			Missions.Forget();
			base.Dispose();
		}

		/// <summary>
		/// Until the setup room can be built (it waits on the dossier): a scene manager, which makes
		/// the input manager and the player, and a room laid out as mainScene's setup room, with only
		/// the binder, the input root; the mouse in control.
		/// </summary>
		static BombBinder OpenRoom()
		{
			GameScenes.Register();
			DemoManager.Instance.Initialize();
			GameObject managerObject = new GameObject("SceneManager");
			managerObject.SetActive(false);
			managerObject.AddComponent<SceneManager>().InputManagerPrefab = LoadingScene.InputManagerPrefab();
			managerObject.SetActive(true);
			KTInputManager input = SceneManager.Instance.KTInputManager;
			input.SetControlType(ControlType.Mouse);

			GameObject room = Object.Instantiate(EngineHost.Prefab(() =>
			{
				GameObject go = SceneKit.Obj("Room");
				GameObject binder = BinderPrefab.Build();
				binder.transform.parent = go.transform;
				binder.transform.localPosition = new Vector3(0f, -0.3f, 1f);
				binder.GetComponent<FloatingHoldable>().HoldableTarget = SceneKit.Obj("HoldableTarget", go.transform).AddComponent<HoldableTarget>();
				SceneKit.Children(go.AddComponent<Selectable>(), 1, binder.GetComponent<Selectable>());
				return go;
			})) as GameObject;
			room.name = "Room";
			input.RootSelectable = room.GetComponent<Selectable>();
			input.SelectRootDefault();
			Play.Frames(2);
			return room.GetComponentInChildren<BombBinder>();
		}

		/// <summary>Clicks a mission's entry on the contents page shown (the entries share one path).</summary>
		static void ClickEntry(BombBinder binder, string missionID)
		{
			Collider area = binder.MissionTableOfContentsPageManager.GetEntry(missionID).GetComponentInChildren<Collider>();
			EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(area.bounds.center));
			Play.Frames(1);
			EngineHost.PressMouseButton(0);
			Play.Frames(1);
			EngineHost.ReleaseMouseButton(0);
			Play.Frames(1);
		}

		/// <summary>The active texts under a page, top to bottom, a redaction bar as Bar.</summary>
		static string[] Screen(Component page)
		{
			return page.GetComponentsInChildren<TextMeshPro>().Select(t => t.text.StartsWith(Bar) ? Bar : t.text).ToArray();
		}

		[Fact]
		public void PickingUpOpensTheContentsWithLockedSectionsRedactedAndTheButtonsTurnPages()
		{
			BombBinder binder = OpenRoom();

			Play.Click("Room/BombBinder");
			Play.Wait(0.5f);

			Assert.True(binder.GetComponent<Animator>().GetBool("IsOpen"));
			Assert.True(binder.FrontCoverOccluder.gameObject.activeSelf);
			Assert.Equal(new Vector3(0f, 0f, 0.63f), binder.transform.position);
			Assert.Equal(new[]
			{
				"Section 1: Introduction", "1.1", "How to Play", "1.2", "Controls",
				"Section 2: The Basics", "2.1", Bar, "2.2", Bar, "2.3", Bar, "2.4", Bar, "Next"
			}, Screen(binder.MissionTableOfContentsPageManager));

			Play.Click(Contents + "/Next");
			Assert.Equal(new[] { "Section 3: Moderate", "3.1", Bar }, Screen(binder.MissionTableOfContentsPageManager).Take(3));
			Assert.Equal("Previous", Play.Text(Contents + "/Previous/Label"));
			Play.Click(Contents + "/Previous");
			Assert.Equal("Section 1: Introduction", Screen(binder.MissionTableOfContentsPageManager)[0]);

			Play.RightClick();
			Play.Wait(0.5f);
			Assert.False(binder.GetComponent<Animator>().GetBool("IsOpen"));
			Assert.False(binder.FrontCoverOccluder.gameObject.activeSelf);
			Assert.Null(KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable());
		}

		[Fact]
		public void EntriesOpenTheirDetailPagesWhoseBackAndStartWork()
		{
			ProgressionManager.Instance.RecordBeatMission(MissionManager.GAME_OVERVIEW_MISSION_ID);
			GameplayState.MissionToLoad = null;
			BombBinder binder = OpenRoom();
			Play.Click("Room/BombBinder");
			Play.Wait(0.5f);
			Assert.Equal(new[] { "1.1", "How to Play", "\u2713" }, Screen(binder.MissionTableOfContentsPageManager).Skip(1).Take(3));
			Assert.Contains("First Bomb", Screen(binder.MissionTableOfContentsPageManager));

			ClickEntry(binder, "firsttime");
			Assert.False(binder.MissionTableOfContentsPageManager.gameObject.activeSelf);
			Assert.Equal(new[]
			{
				"First Bomb", "Three simple modules and plenty of time. Read the manual aloud and take it slowly.",
				"Start", "Back", "5:00", "3 Modules", "3 Strikes"
			}, Screen(binder.MissionDetailPage));

			Play.Click("Room/BombBinder/MissionDetail/Back");
			Assert.False(binder.MissionDetailPage.gameObject.activeSelf);
			Assert.Equal("Section 1: Introduction", Screen(binder.MissionTableOfContentsPageManager)[0]);

			ClickEntry(binder, MissionManager.GAME_OVERVIEW_MISSION_ID);
			Assert.Equal(new[] { "How to Play", "What the Defuser and the Experts each do, and how a bomb works.", "Start", "Back" }, Screen(binder.TutorialDetailPage));
			Play.Click("Room/BombBinder/TutorialDetail/Back");

			ClickEntry(binder, "firsttime");
			Play.Click("Room/BombBinder/MissionDetail/Start");
			Assert.Equal("firsttime", GameplayState.MissionToLoad);
		}

		[Fact]
		public void ASectionUnlocksOnceEnoughMissionsOfTheOneBeforeAreBeaten()
		{
			System.Func<bool[]> unlocked = () => MissionManager.Instance.MissionDB.TableOfContents.Sections.Take(3).Select(s => s.IsUnlocked).ToArray();
			Assert.Equal(new[] { true, false, false }, unlocked());

			ProgressionManager.Instance.RecordBeatMission(MissionManager.CONTROLS_TUTORIAL_MISSION_ID);
			Assert.Equal(new[] { true, true, false }, unlocked());

			ProgressionManager.Instance.RecordBeatMission("firsttime");
			ProgressionManager.Instance.RecordBeatMission("onestepup");
			Assert.Equal(new[] { true, true, false }, unlocked());
			ProgressionManager.Instance.RecordBeatMission("wordsandcolours");
			Assert.Equal(new[] { true, true, true }, unlocked());
		}
	}
}
