using System.Linq;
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
            for (int i = 0; i < 9; i++) Play.Click(Device + "TimeDecrement");
            Play.Click(Device + "StartButton");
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

            Play.Click(Page + "Continue");
            Play.Wait(1f);
            Assert.True(Object.FindObjectOfType<BombBinder>().MissionTableOfContentsPageManager.gameObject.activeSelf);
            Assert.False(Play.Logged("(retry)"));
        }

        [Fact]
        public void RetryPlaysTheSameSettingsAgain()
        {
            PlayAShortFreeplayRoundToTheEnd();

            Play.Click(Page + "Retry");
            Assert.True(Play.Logged("Enter gameplay: freeplay (retry)"));
            Play.Wait(20f);
            Assert.Equal("gameplayScene", Application.loadedLevelName);
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
            Assert.Equal(30f, bomb.TotalTime);
            Assert.Equal(3, bomb.GetSolvableComponentCount());
        }
    }
}
