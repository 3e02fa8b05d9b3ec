/*
 * Plays the first run from the title using mouse, keyboard and gamepad: the overview panels, the
 * verification code, the controls tutorial and the dossier that Escape brings up, plus a start by
 * a player who has already unlocked the class. StartFirstRun and PassOverview bring each test to
 * the overview or the verification screen. TypeCode, Alpha, TutorialState and Held give input and
 * read back text opacity, the tutorial's state and the held object. The path constants are
 * hierarchy prefixes under MenuManager, where the screens appear as clones. Transitions are
 * awaited with fixed Play.Wait times.
 */
using Assets.Scripts.Manual;
using Assets.Scripts.Progression;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The first run's screens over the unlock room: the game overview, the manual verification,
    /// the controls tutorial; and the dossier that Escape brings up.
    /// </summary>
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// Each prefix ends in a slash so that a child name can be appended for Play.Find and
        /// Play.Click.
        /// </summary>
        const string Overview = "MenuManager/LearnMoreScreen(Clone)/";
        const string Verification = "MenuManager/VerificationScreen(Clone)/";
        const string Tutorial = "MenuManager/ControlsTutorialScreen(Clone)/";
        const string DossierPage = "MenuManager/DossierTitleMenuScreen(Clone)/Base/Dossier(Clone)/SetupMenu/";

        /// <summary>From the start to the first screen of a first run, with the mouse.</summary>
        static void StartFirstRun()
        {
            Play.Start();
            Play.Wait(8f);
            // A bare press and release continues past the title; unlike Play.Click, it needs no
            // target object.
            EngineHost.PressMouseButton(0);
            EngineHost.ReleaseMouseButton(0);
            Play.Wait(4f);
        }

        static void PassOverview()
        {
            // From panel 0, three Next clicks reach panel 3, and the fourth, labelled Finish
            // there, leaves for the verification screen.
            for (int i = 0; i < 4; i++) Play.Click(Overview + "Next");
            Play.Wait(2f);
        }

        static void TypeCode(string code)
        {
            // KeyCode.Alpha0 to Alpha9 are consecutive, so the digit's offset from '0' picks the
            // key; for example, '7' gives Alpha7.
            foreach (char digit in code) Play.Key(KeyCode.Alpha0 + (digit - '0'));
            Play.Key(KeyCode.Return);
        }

        /// <summary>
        /// Opacity tells shown text from faded text: 1 when visible, 0 when hidden.
        /// </summary>
        static float Alpha(string path)
        {
            return Play.Find(path).GetComponent<TextMeshPro>().color.a;
        }

        static ControlsTutorialScreen.State TutorialState()
        {
            // FindObjectOfType gives null when no tutorial screen exists, so this throws rather
            // than returning a state.
            return Object.FindObjectOfType<ControlsTutorialScreen>().CurrentState;
        }

        static FloatingHoldable Held()
        {
            // Tells the dossier apart from a tutorial bomb by the held object's name.
            return KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
        }

        [Fact]
        public void TheOverviewStepsThroughItsPanelsToTheVerification()
        {
            StartFirstRun();
            Assert.True(Play.Logged("Enter UnlockState: first showing"));
            // Only the current panel's title is opaque; the others are faded to 0.
            Assert.Equal(1f, Alpha(Overview + "Panel0/Title"));
            Assert.Equal(0f, Alpha(Overview + "Panel1/Title"));

            Play.Click(Overview + "Next");
            // Next then Previous returns to panel 0; the wait lets the fade finish before the
            // opacity is read.
            Play.Click(Overview + "Previous");
            Play.Wait(1f);
            Assert.Equal(1f, Alpha(Overview + "Panel0/Title"));
            for (int i = 0; i < 3; i++) Play.Click(Overview + "Next");
            Play.Wait(1f);
            Assert.Equal(1f, Alpha(Overview + "Panel3/Title"));
            Assert.Equal("Finish", Play.Text(Overview + "Next/Label"));

            Play.Click(Overview + "Next");
            Play.Wait(1f);

            // Finishing the overview records the mission "gameoverview" as beaten.
            Assert.True(ProgressionManager.Instance.HasBeatenMission("gameoverview"));
            Assert.True(Play.Shows("Manual version " + ManualMetaData.BOMB_CLASSIFICATION + "\nverification code"));
        }

        [Fact]
        public void AWrongCodeFlashesAndClearsAndTheRightOneUnlocks()
        {
            StartFirstRun();
            PassOverview();

            // A fourth digit finds no field; Backspace then clears the last one.
            TypeCode("1239");
            // The wrong entry lights the incorrect backing above half opacity and empties the
            // digit fields.
            Assert.True(Play.Find(Verification + "IncorrectBacking").GetComponent<VertexColor>().VertColor.a > 0.5f);
            Assert.Equal("", Play.Text(Verification + "Digit0"));
            Play.Key(KeyCode.Alpha5);
            Play.Key(KeyCode.Alpha5);
            Play.Key(KeyCode.Alpha5);
            Play.Key(KeyCode.Alpha7);
            Play.Key(KeyCode.Backspace);
            Assert.Equal("", Play.Text(Verification + "Digit2"));
            // The three 5s fill the fields up to Digit2; after the Backspace, Digit1 still holds
            // 5.
            Assert.Equal("5", Play.Text(Verification + "Digit1"));
            Play.Key(KeyCode.Backspace);
            Play.Key(KeyCode.Backspace);
            // Two more Backspaces empty the fields; without Return, nothing unlocks.
            Assert.False(ProgressionManager.Instance.HasUnlockedCurrentBombClass());

            // The first digit comes from the on-screen key and the rest from the keyboard, and
            // both go into one entry.
            Play.Click(Verification + "Key" + ManualMetaData.LOCK_CODE[0]);
            TypeCode(ManualMetaData.LOCK_CODE.Substring(1));
            Play.Wait(3f);

            Assert.True(ProgressionManager.Instance.HasUnlockedCurrentBombClass());
            Assert.True(Play.Shows("Controls Tutorial"));

            // Quit before the tutorial: the next start offers it again.
            Restart();
            StartFirstRun();
            Assert.True(Play.Shows("Controls Tutorial"));
            // The unlock is kept but the tutorial is not recorded as done, so the start must not
            // reach the setup room.
            Assert.False(Play.Logged("Enter SetupState"));
        }

        [Fact]
        public void EscapeBringsTheDossierAndItsBackPutsItAway()
        {
            StartFirstRun();
            PassOverview();

            Play.Key(KeyCode.Escape);
            Play.Wait(1f);
            Assert.NotNull(Object.FindObjectOfType<DossierTitleMenuScreen>());
            Assert.Equal("Dossier(Clone)", Held().name);
            // The verification screen dims under the dossier, below half opacity.
            Assert.True(Alpha(Verification + "Description") < 0.5f);

            Play.Click(DossierPage + "Back");
            Play.Wait(1.5f);

            Assert.Null(Object.FindObjectOfType<DossierTitleMenuScreen>());
            // The screen comes back as it was, and takes input again.
            Assert.Equal(1f, Alpha(Verification + "Description"));
            Play.Key(KeyCode.Alpha4);
            Assert.Equal("4", Play.Text(Verification + "Digit0"));
        }

        [Fact]
        public void WrongPadInputShowsTheControlsUntilBack()
        {
            StartFirstRun();
            PassOverview();
            // This press only switches the screen to the pad, so the Action3 that follows counts
            // as wrong input and brings up the controls overlay.
            Play.Pad("Action1");

            Play.Pad("Action3");
            Play.Wait(1.5f);
            Assert.True(Play.Shows("Gamepad: left stick to choose"));

            // Action2 closes the overlay and the verification screen shows again.
            Play.Pad("Action2");
            Play.Wait(1.5f);
            Assert.False(Play.Shows("Gamepad: left stick to choose"));
            Assert.True(Play.Shows("verification code"));
        }

        [Fact]
        public void TheTutorialRunsStepByStepToTheSetupRoom()
        {
            StartFirstRun();
            PassOverview();
            TypeCode(ManualMetaData.LOCK_CODE);
            Play.Wait(3f);
            Play.Click("MenuManager/ControlsTutorialIntro(Clone)/Continue");
            Play.Wait(2f);
            // Continue on the intro starts the tutorial in SelectBomb.
            Assert.Equal(ControlsTutorialScreen.State.SelectBomb, TutorialState());
            Assert.True(Play.Shows("Pick up the bomb:"));

            Play.Click(Tutorial + "Bomb1");
            Play.Wait(0.5f);
            Assert.Equal(ControlsTutorialScreen.State.CutWire, TutorialState());

            // Escape pauses the tutorial under its own dossier; Back gives the bomb back.
            Play.Key(KeyCode.Escape);
            Play.Wait(1f);
            Assert.Equal("Dossier(Clone)", Held().name);
            Play.Click(DossierPage + "Back");
            Play.Wait(1f);
            // Back returns the bomb to the hand in place of the dossier.
            Assert.Equal("Bomb1", Held().name);

            Play.Click(Tutorial + "Bomb1/WireModule");
            Play.Click(Tutorial + "Bomb1/WireModule/RedWire");
            // The red wire's click leaves the state at CutWire; only the blue wire moves it on.
            Assert.Equal(ControlsTutorialScreen.State.CutWire, TutorialState());
            Play.Click(Tutorial + "Bomb1/WireModule/BlueWire");
            Play.Wait(0.5f);
            Assert.Equal(ControlsTutorialScreen.State.SelectNewBombA, TutorialState());

            Play.RightClick();
            Play.RightClick();
            Play.RightClick();
            // Three right-clicks reach SelectNewBombB; the wait after them lets the change settle
            // before Bomb2 is clicked.
            Assert.Equal(ControlsTutorialScreen.State.SelectNewBombB, TutorialState());
            Play.Wait(0.5f);

            Play.Click(Tutorial + "Bomb2");
            Assert.Equal(ControlsTutorialScreen.State.PressButton, TutorialState());
            Play.Click(Tutorial + "Bomb2/ButtonModule");
            // Holding for 0.6 s before release is what moves the tutorial to Rotate.
            Play.Click(Tutorial + "Bomb2/ButtonModule/Button", 0.6f);
            Assert.Equal(ControlsTutorialScreen.State.Rotate, TutorialState());

            Play.Pad("Action1");
            // Four right-stick pushes turn the bomb far enough for DeselectAndFinish.
            for (int i = 0; i < 4; i++) Play.Pad("RightStickRight");
            Assert.Equal(ControlsTutorialScreen.State.DeselectAndFinish, TutorialState());

            Play.Pad("Action2");
            // Two Action2 presses put things down and bring up Tutorial Complete; Action1 then
            // leads on to the setup room.
            Play.Pad("Action2");
            Play.Wait(1.5f);
            Assert.True(Play.Shows("Tutorial Complete"));
            Play.Pad("Action1");
            Play.Wait(1f);

            Assert.True(ProgressionManager.Instance.HasCompletedControlsTutorial());
            Assert.True(Play.Logged("Enter SetupState"));
        }

        [Fact]
        public void TheTutorialsWireIsReachedAndCutWithTheGamepad()
        {
            StartFirstRun();
            PassOverview();
            TypeCode(ManualMetaData.LOCK_CODE);
            Play.Wait(3f);
            // The first press takes the gamepad into use, the next continues.
            Play.Pad("Action1");
            Play.Pad("Action1");
            Play.Wait(2f);
            Play.Pad("Action1");
            Play.Wait(0.5f);
            Play.Pad("Action1");
            // Two DPadDown presses move the selection to BlueWire, and Action1 cuts it.
            Play.Pad("DPadDown");
            Play.Pad("DPadDown");
            Assert.Equal("BlueWire", KTInputManager.Instance.GetCurrentSelectable().name);
            Play.Pad("Action1");
            Assert.Equal(ControlsTutorialScreen.State.SelectNewBombA, TutorialState());
        }

        [Fact]
        public void AStartWithTheClassUnlockedGoesStraightToTheSetupRoom()
        {
            Play.Start();
            Play.Wait(8f);
            // Recorded after the title appears but before the click, so the choice made on the
            // click still skips the first-run screens.
            ProgressionManager.Instance.RecordUnlockedBombClass(ManualMetaData.BOMB_CLASSIFICATION);
            ProgressionManager.Instance.RecordHasCompletedControlsTutorial();
            EngineHost.PressMouseButton(0);
            EngineHost.ReleaseMouseButton(0);
            Play.Wait(4f);

            Assert.True(Play.Logged("Enter SetupState"));
            // The substring check also rules out "Enter UnlockState: first showing".
            Assert.False(Play.Logged("Enter UnlockState"));
        }

        [Fact]
        public void AHeadsetShowsTheOverviewOnOnePageAndTheGamepadDiagrams()
        {
            OVRManager.HmdPresentOverride = true;
            // MenuTests has no Dispose reset, so finally clears the override even when an assert
            // fails.
            try
            {
                Play.Start();
                Play.Wait(8f);
                Play.Pad("Action1");
                Play.Wait(4f);
                // Here a single Action1 leaves the overview for the verification screen, where the
                // monitor needs four Next clicks.
                Assert.Equal("Next", Play.Text(Overview + "Next/Label"));

                Play.Pad("Action1");
                Play.Wait(1f);

                Assert.True(Play.Shows("verification code"));
                TypeCode(ManualMetaData.LOCK_CODE);
                Play.Wait(3f);
                Play.Pad("Action1");
                Play.Wait(2f);

                // With a headset, the tutorial intro shows the gamepad diagram's text.
                Assert.True(Play.Shows("A: select, pick up"));
            }
            finally
            {
                OVRManager.HmdPresentOverride = null;
            }
        }
    }
}
