/*
 * Drives the setup room's bomb binder with simulated clicks, waits and a right click, then checks
 * its animator, position, page texts and the game's static state. Most tests open the room through
 * OpenRoom, pick up the binder by its scene path and read pages through Screen. State that has to
 * shape the built contents is set before OpenRoom: the contents mode and saved page in one test,
 * beaten missions in another. The last test opens no room and reads section unlocking straight
 * from the mission database.
 */
using System.Linq;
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
		/// <summary>
		/// Scene paths that Play.Click and Play.Text resolve; Contents is the contents page built
		/// inside the binder, so its buttons are reached as Contents + "/Next".
		/// </summary>
		const string Binder = "SetupState/SetupRoom(Clone)/BombBinder";
		const string Contents = Binder + "/Contents/Page(Clone)";
		/// <summary>
		/// Three full-block characters; Screen turns any text that starts with them into exactly
		/// Bar, so a redaction of any length compares equal to it.
		/// </summary>
		const string Bar = "\u2588\u2588\u2588";

		/// <summary>
		/// The room, and so the binder's contents, is built here, which is why tests change
		/// settings or progress before calling this.
		/// </summary>
		static BombBinder OpenRoom()
		{
			Play.StartInSetupRoom();
			return Object.FindObjectOfType<BombBinder>();
		}

		/// <summary>Clicks a mission's entry on the contents page shown (the entries share one path).</summary>
		static void ClickEntry(BombBinder binder, string missionID)
		{
			Play.Click(binder.MissionTableOfContentsPageManager.GetEntry(missionID).gameObject);
		}

		/// <summary>The active texts under a page, top to bottom, a redaction bar as Bar.</summary>
		static string[] Screen(Component page)
		{
			// GetComponentsInChildren gives the texts in hierarchy order, which the expected
			// arrays rely on; for example, a six-block redaction maps to Bar.
			return page.GetComponentsInChildren<TextMeshPro>().Select(t => t.text.StartsWith(Bar) ? Bar : t.text).ToArray();
		}

		[Fact]
		public void PickingUpOpensTheContentsWithLockedSectionsRedactedAndTheButtonsTurnPages()
		{
			BombBinder binder = OpenRoom();
			// Before the binder is picked up, Play.Text finds no Next label and gives null; the
			// same check after the right click shows the page is gone again.
			Assert.Null(Play.Text(Contents + "/Next/Label"));

			Play.Click(Binder);
			Play.Wait(0.5f);

			Assert.True(binder.GetComponent<Animator>().GetBool("IsOpen"));
			Assert.True(binder.FrontCoverOccluder.gameObject.activeSelf);
			// A held binder sits at (0, 0, 0.63).
			Assert.Equal(new Vector3(0f, 0f, 0.63f), binder.transform.position);
			// In a fresh run only section 1 is unlocked, so section 2's four entry names are
			// redacted while their numbers still show.
			Assert.Equal(new[]
			{
				"Section 1: Introduction", "1.1", "How to Play", "1.2", "Controls",
				"Section 2: The Basics", "2.1", Bar, "2.2", Bar, "2.3", Bar, "2.4", Bar, "Next"
			}, Screen(binder.MissionTableOfContentsPageManager));

			Play.Click(Contents + "/Next");
			// Section 3 is locked as well, so its first entry name is also a bar.
			Assert.Equal(new[] { "Section 3: Moderate", "3.1", Bar }, Screen(binder.MissionTableOfContentsPageManager).Take(3));
			Assert.Equal("Previous", Play.Text(Contents + "/Previous/Label"));
			Play.Click(Contents + "/Previous");
			Assert.Equal("Section 1: Introduction", Screen(binder.MissionTableOfContentsPageManager)[0]);

			// A right click puts the binder down: the animator's IsOpen goes false, the occluder
			// hides and nothing is left floating.
			Play.RightClick();
			Play.Wait(0.5f);
			Assert.False(binder.GetComponent<Animator>().GetBool("IsOpen"));
			Assert.False(binder.FrontCoverOccluder.gameObject.activeSelf);
			Assert.Null(KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable());
			Assert.Null(Play.Text(Contents + "/Next/Label"));
		}

		[Fact]
		public void AContentsModeChangedSinceTheBuildShowsOnlyTheNewPagesFromTheFirst()
		{
			// Built with the conference contents, to reopen at a saved second page.
			DemoManager.Instance.Initialize();
			DemoManager.Instance.Settings.CustomToC = Assets.Scripts.Settings.DemoSettings.CustomTableOfContents.Conference;
			SetupState.LastBombBinderTOCPage = 1;
			BombBinder binder = OpenRoom();
			// The mode is switched back only after the room is built, so opening must discard the
			// conference layout and saved page 1: one page object remains and Next reaches section
			// 3.
			DemoManager.Instance.Settings.CustomToC = Assets.Scripts.Settings.DemoSettings.CustomTableOfContents.None;

			Play.Click(Binder);
			Play.Wait(0.5f);
			Assert.Single(binder.MissionTableOfContentsPageManager.GetComponentsInChildren<MissionTableOfContentsPage>());
			Assert.Equal("Section 1: Introduction", Screen(binder.MissionTableOfContentsPageManager)[0]);

			Play.Click(Contents + "/Next");
			Assert.Equal("Section 3: Moderate", Screen(binder.MissionTableOfContentsPageManager)[0]);
		}

		[Fact]
		public void EntriesOpenTheirDetailPagesWhoseBackAndStartWork()
		{
			// Beating the overview adds a check mark after its entry. MissionToLoad is cleared so
			// the final assert can only pass if Start set it.
			ProgressionManager.Instance.RecordBeatMission(MissionManager.GAME_OVERVIEW_MISSION_ID);
			GameplayState.MissionToLoad = null;
			BombBinder binder = OpenRoom();
			Play.Click(Binder);
			Play.Wait(0.5f);
			// Skip(1) passes over the section heading to reach the first entry's number, name and
			// check mark.
			Assert.Equal(new[] { "1.1", "How to Play", "\u2713" }, Screen(binder.MissionTableOfContentsPageManager).Skip(1).Take(3));
			Assert.Contains("First Bomb", Screen(binder.MissionTableOfContentsPageManager));

			ClickEntry(binder, "firsttime");
			// Opening an entry hides the contents; the detail page lists name, description,
			// buttons, then time, module count and strikes.
			Assert.False(binder.MissionTableOfContentsPageManager.gameObject.activeSelf);
			Assert.Equal(new[]
			{
				"First Bomb", "Three simple modules and plenty of time. Read the manual aloud and take it slowly.",
				"Start", "Back", "5:00", "3 Modules", "3 Strikes"
			}, Screen(binder.MissionDetailPage));

			Play.Click(Binder + "/MissionDetail/Back");
			Assert.False(binder.MissionDetailPage.gameObject.activeSelf);
			// Back hides the detail page and returns to the contents at its first page.
			Assert.Equal("Section 1: Introduction", Screen(binder.MissionTableOfContentsPageManager)[0]);

			ClickEntry(binder, MissionManager.GAME_OVERVIEW_MISSION_ID);
			Assert.Equal(new[] { "How to Play", "What the Defuser and the Experts each do, and how a bomb works.", "Start", "Back" }, Screen(binder.TutorialDetailPage));
			Play.Click(Binder + "/TutorialDetail/Back");

			ClickEntry(binder, "firsttime");
			Play.Click(Binder + "/MissionDetail/Start");
			Assert.Equal("firsttime", GameplayState.MissionToLoad);
		}

		[Fact]
		public void ATutorialsStartShowsItsScreensAndTheSetupRoomFollows()
		{
			BombBinder binder = OpenRoom();
			Play.Click(Binder);
			Play.Wait(0.5f);

			ClickEntry(binder, MissionManager.GAME_OVERVIEW_MISSION_ID);
			Play.Click(Binder + "/TutorialDetail/Start");
			// The tutorial runs in UnlockState; four Next clicks step through its screens, after
			// which the game returns to the setup room, so SetupState is entered twice, at start
			// and after the tutorial.
			Play.Wait(2f);
			Assert.True(Play.Logged("Enter UnlockState: GameOverview"));
			for (int i = 0; i < 4; i++) Play.Click("MenuManager/LearnMoreScreen(Clone)/Next");
			Play.Wait(4f);

			Assert.True(Play.Logged("Exit UnlockState"));
			Assert.Equal(2, Play.Log().Count(line => line == "Enter SetupState"));
		}

		[Fact]
		public void ASectionUnlocksOnceEnoughMissionsOfTheOneBeforeAreBeaten()
		{
			Assets.Scripts.Stats.StatsManager.Instance.Initialize();
			// Reads IsUnlocked of the first three sections each time it is called.
			System.Func<bool[]> unlocked = () => MissionManager.Instance.MissionDB.TableOfContents.Sections.Take(3).Select(s => s.IsUnlocked).ToArray();
			Assert.Equal(new[] { true, false, false }, unlocked());

			// Beating the controls tutorial alone unlocks section 2.
			ProgressionManager.Instance.RecordBeatMission(MissionManager.CONTROLS_TUTORIAL_MISSION_ID);
			Assert.Equal(new[] { true, true, false }, unlocked());

			ProgressionManager.Instance.RecordBeatMission("firsttime");
			ProgressionManager.Instance.RecordBeatMission("onestepup");
			// Two beaten section 2 missions leave section 3 locked; a third unlocks it, so with
			// this data the threshold is three.
			Assert.Equal(new[] { true, true, false }, unlocked());
			ProgressionManager.Instance.RecordBeatMission("wordsandcolours");
			Assert.Equal(new[] { true, true, true }, unlocked());
		}
	}
}
