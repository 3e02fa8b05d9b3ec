/*
 * Drives a freeplay round from the setup room's briefcase until its timer runs out, then checks
 * the detonation log, the binder's result page and the post-game playlist. A shared helper sets
 * the case to its shortest time and starts the round. Each test calls the helper first, then takes
 * one exit from the result page: Continue back to the binder's contents, or Retry into a new round
 * with the same settings.
 */
using System.Linq;
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A freeplay round from the start, back to the setup room's binder and its result page.</summary>
    public class RoundFlowTests : EngineTest
    {
        const string Device = "SetupState/SetupRoom(Clone)/FreeplayDevice/Controls/";
        const string Page = "SetupState/SetupRoom(Clone)/BombBinder/ResultFreeplayExploded/";

        /// <summary>A 30 s freeplay round from the briefcase, left to run out.</summary>
        static void PlayAShortFreeplayRoundToTheEnd()
        {
            Play.StartInSetupRoom();
            Play.Click("SetupState/SetupRoom(Clone)/FreeplayDevice");
            Play.Wait(0.5f);
            // Nine steps of 30 s take the default 5:00 down to 0:30, the time the result page and
            // the retried bomb are later checked against.
            for (int i = 0; i < 9; i++) Play.Click(Device + "TimeDecrement");
            Play.Click(Device + "StartButton");
            // The wait is more than twice the 30 s round, so the timer has run out and the result
            // page is up before the caller asserts.
            Play.Wait(65f);
        }

        [Fact]
        public void TheTimeRunsOutAndTheBinderShowsWhyThenContinueReturnsToItsContents()
        {
            PlayAShortFreeplayRoundToTheEnd();

            Assert.True(Play.Logged("Bomb detonated: ExplodedDueToTime"));
            Assert.Equal("mainScene", Application.loadedLevelName);
            Assert.Equal("Time Ran Out", Play.Text(Page + "Cause"));
            Assert.Equal("0:30", Play.Text(Page + "Time"));

            Assert.Equal("PostGameLose", Object.FindObjectOfType<MusicController>().GetComponent<PlaylistController>().CurrentPlaylist.playlistName);

            Play.Click(Page + "Continue");
            Play.Wait(1f);
            BombBinder binder = Object.FindObjectOfType<BombBinder>();
            Assert.True(binder.MissionTableOfContentsPageManager.gameObject.activeSelf);
            // Continue must not start another round, which would log the retry entry that the
            // other test looks for.
            Assert.False(Play.Logged("(retry)"));
            Play.Click(binder.MissionTableOfContentsPageManager.GetEntry(MissionManager.GAME_OVERVIEW_MISSION_ID).gameObject);
            Assert.True(binder.TutorialDetailPage.gameObject.activeSelf);
            Play.Click("SetupState/SetupRoom(Clone)/BombBinder/TutorialDetail/Back");
            // After backing out of the tutorial page, the right click lets go of the binder;
            // nothing may stay floating once the wait is over.
            Play.RightClick();
            Play.Wait(0.5f);
            Assert.Null(KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable());
        }

        [Fact]
        public void RetryPlaysTheSameSettingsAgain()
        {
            PlayAShortFreeplayRoundToTheEnd();

            Play.Click(Page + "Retry");
            // The retry is logged at once, before the wait lets the gameplay scene load.
            Assert.True(Play.Logged("Enter gameplay: freeplay (retry)"));
            Play.Wait(20f);
            Assert.Equal("gameplayScene", Application.loadedLevelName);
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
            // The retried bomb keeps the 30 s set on the briefcase and the default count of three
            // modules.
            Assert.Equal(30f, bomb.TotalTime);
            Assert.Equal(3, bomb.GetSolvableComponentCount());
        }
    }
}
