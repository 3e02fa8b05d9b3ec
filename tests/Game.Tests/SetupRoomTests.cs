/*
 * Exercises the setup room's freeplay briefcase. Picking the case up opens its lid, its controls
 * change the time, the module count and the toggles within fixed bounds, and two cancels close and
 * drop it. Two helpers read the held object from the input manager and the lid state from the
 * case's animator, and the tests call them after waits so the moves have settled. Further tests
 * drive the same case by gamepad and by a gaze platform's touchpad, hold off the difficulty LED's
 * blink, and keep the settings across a restart.
 */
using System.Linq;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Platform.PC;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The setup room's freeplay briefcase, by mouse, by gamepad and by gaze's touchpad.</summary>
    public class SetupRoomTests : EngineTest
    {
        const string Device = "SetupState/SetupRoom(Clone)/FreeplayDevice";
        /// <summary>
        /// Both paths end in a slash so a child's name can be appended directly.
        /// </summary>
        const string Controls = Device + "/Controls/";
        const string Displays = Device + "/Displays/";

        static FloatingHoldable Held()
        {
            return KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
        }

        static bool LidOpen()
        {
            // The lid state comes from the animator's IsOpen parameter, not from the lid's
            // transform.
            return Play.Find(Device).GetComponent<Animator>().GetBool("IsOpen");
        }

        [Fact]
        public void PickingUpOpensTheCaseWhoseControlsChangeTheSettingsAndARightClickLetsGo()
        {
            Play.StartInSetupRoom();
            Assert.True(Play.Logged("Enter SetupState"));
            // The hint material's name shows which control scheme the room starts with; Unity
            // appends " (Instance)" to a material reached through Renderer.material.
            Assert.Equal("ControlsHintMouse (Instance)", Play.Find("SetupState/SetupRoom(Clone)/ControlsHint").GetComponent<Renderer>().material.name);

            Play.Click(Device);
            Play.Wait(0.5f);
            Assert.True(LidOpen());
            Assert.Equal("FreeplayDevice", Held().name);
            // 5:00 is the default before any control is touched.
            Assert.Equal("5:00", Play.Text(Displays + "TimeText"));

            Play.Click(Controls + "TimeIncrement");
            Play.Click(Controls + "ModuleCountIncrement");
            Play.Click(Controls + "NeedyToggle");
            // One press of each control raises the time by 30 s and the count from 3 to 4, and
            // turns needy on, which also changes the screen's text.
            Assert.Equal("5:30", Play.Text(Displays + "TimeText"));
            Assert.Equal("4", Play.Text(Displays + "ModuleCountText"));
            Assert.Equal("ON", Play.Text(Displays + "NeedyText"));
            Assert.StartsWith("NEEDY MODULES", Play.Text(Displays + "Screen/ScreenText"));

            // Two right clicks are needed to close and drop the case; afterwards the time display
            // gives no text at all.
            Play.RightClick();
            Play.RightClick();
            Play.Wait(0.5f);
            Assert.False(LidOpen());
            Assert.Null(Held());
            Assert.Null(Play.Text(Displays + "TimeText"));
            // Only sounds whose names start with "briefcase" are compared, in order, so any other
            // sound played meanwhile does not affect the check.
            Assert.Equal(new[] { "briefcase_latch_open", "briefcase_latch_close" }, DarkTonic.MasterAudio.MasterAudio.PlayedSounds.Where(s => s.StartsWith("briefcase")));
        }

        [Fact]
        public void TimeAndModuleCountStayWithinTheirBounds()
        {
            Play.StartInSetupRoom();
            Play.Click(Device);
            Play.Wait(0.5f);

            // Ten decrements from 5:00 would reach 0:00, but the time stops at 0:30; twenty
            // increments from there would reach 10:30, but it stops at 10:00.
            for (int i = 0; i < 10; i++) Play.Click(Controls + "TimeDecrement");
            Assert.Equal("0:30", Play.Text(Displays + "TimeText"));
            for (int i = 0; i < 20; i++) Play.Click(Controls + "TimeIncrement");
            Assert.Equal("10:00", Play.Text(Displays + "TimeText"));
            // The default count of 3 is already the floor, so one decrement leaves it there; nine
            // increments would make 12, but the count stops at 11.
            Play.Click(Controls + "ModuleCountDecrement");
            Assert.Equal("3", Play.Text(Displays + "ModuleCountText"));
            for (int i = 0; i < 9; i++) Play.Click(Controls + "ModuleCountIncrement");
            Assert.Equal("11", Play.Text(Displays + "ModuleCountText"));
        }

        [Fact]
        public void LoweringTheDifficultyAsTheLEDBlinksOnHoldsItOff()
        {
            Play.StartInSetupRoom();
            Play.Click(Device);
            Play.Wait(0.5f);
            // 1:30 for three modules blinks the difficulty LED.
            for (int i = 0; i < 7; i++) Play.Click(Controls + "TimeDecrement");
            // The glow's x scale is zero while the LED is dark, and the loops below use that to
            // tell which phase of the blink it is in.
            Transform glow = Play.Find(Displays + "DifficultyIndicator/RedLED/Glow").transform;
            // The mouse is placed over the increment button beforehand, so the press below lands
            // within a single frame.
            EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(Play.Find(Controls + "TimeIncrement").GetComponentInChildren<Collider>().bounds.center));
            // Wait up to 60 frames for the current lit phase to end, then up to 60 more for the
            // next one to begin, so the press comes right as a blink lights up.
            for (int i = 0; i < 60 && glow.localScale.x > 0f; i++) Play.Frames(1);
            for (int i = 0; i < 60 && glow.localScale.x == 0f; i++) Play.Frames(1);

            // The press comes as a blink starts to light up.
            EngineHost.PressMouseButton(0);
            Play.Frames(1);
            EngineHost.ReleaseMouseButton(0);
            Play.Wait(1f);
            // One increment takes 1:30 to 2:00, and the glow must then stay dark even though the
            // press came as a blink was lighting.
            Assert.Equal("2:00", Play.Text(Displays + "TimeText"));
            Assert.Equal(0f, glow.localScale.x);
        }

        [Fact]
        public void TheGamepadMovesInteractsAndCancels()
        {
            Play.StartInSetupRoom();
            // The first pad press switches the control type to gamepad before any navigation.
            Play.Pad("Action1");
            Assert.Equal(ControlType.Gamepad, KTInputManager.Instance.CurrentControlType);

            // DPadLeft reaches the briefcase and Action1 picks it up; DPadRight then selects a
            // control whose screen text starts with TIME, and Action1 presses it for +30 s.
            Play.Pad("DPadLeft");
            Play.Pad("Action1");
            Play.Wait(0.5f);
            Assert.True(LidOpen());
            Play.Pad("DPadRight");
            Assert.StartsWith("TIME", Play.Text(Displays + "Screen/ScreenText"));
            Play.Pad("Action1");
            Assert.Equal("5:30", Play.Text(Displays + "TimeText"));

            // As with the mouse, two cancels are needed to close and drop the case.
            Play.Pad("Action2");
            Play.Pad("Action2");
            Play.Wait(0.5f);
            Assert.False(LidOpen());
            Assert.Null(Held());
        }

        [Fact]
        public void TheDPadUnderAParentWithoutARowLengthFindsNoNeighbour()
        {
            Play.StartInSetupRoom();
            Play.Pad("Action1");
            // A hand-built parent with one child becomes the input root, so the pad moves inside a
            // selectable whose row length was never set.
            Selectable parent = new GameObject("Parent").AddComponent<Selectable>();
            Selectable child = new GameObject("Child").AddComponent<Selectable>();
            parent.Children = new[] { child };
            child.Parent = parent;
            KTInputManager.Instance.RootSelectable = parent;
            KTInputManager.Instance.SelectRootDefault();

            // With no neighbour to find, the selection must stay on the child, and no division by
            // zero may be logged.
            Play.Pad("DPadRight");

            Assert.Equal(child, KTInputManager.Instance.GetCurrentSelectable());
            Assert.False(Play.Logged("DivideByZeroException"));
        }

        /// <summary>A platform with gaze and touchpad control besides the mouse and gamepad.</summary>
        class GazePlatformUtil : PCPlatformUtil
        {
            /// <summary>
            /// Replaces the platform instance with one that also supports gaze; DontDestroyOnLoad
            /// keeps it through the scene loads that follow.
            /// </summary>
            public static void Install()
            {
                GameObject go = new GameObject("PlatformUtil");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<GazePlatformUtil>();
            }

            public override bool IsControlTypeSupported(ControlType controlType)
            {
                // Gaze is added on top of whatever the PC base already supports.
                return controlType == ControlType.Gaze || base.IsControlTypeSupported(controlType);
            }
        }

        [Fact]
        public void WithTiltInvertedASwipeUpTiltsTheCaseDownAndASidewaysSwipeKeepsIt()
        {
            // The platform and the inverted-tilt settings file are both in place before the setup
            // room starts.
            GazePlatformUtil.Install();
            AbstractFileUtility.Instance.Save(KTInputManager.PLAYER_SETTINGS_PATH, new Assets.Scripts.Settings.PlayerSettings { InvertTiltControls = true }, true);
            Play.StartInSetupRoom();
            Play.Click(Device);
            // The tap's release takes gaze into use.
            Play.Pad("TouchPadTap");

            // A swipe up and then a sideways swipe; with tilt inverted, the case's x tilt must end
            // up negative, and the sideways swipe must leave that sign as it is.
            Play.Pad("TouchPadYAxis");
            Play.Pad("TouchPadXAxis");
            Play.Frames(3);

            Assert.True(KTInputManager.Instance.SelectableManager.GetHeldObjectTiltEulerAngles().x < 0f);
        }

        [Fact]
        public void TheLastFreeplaySettingsAreKeptAcrossARestart()
        {
            Play.StartInSetupRoom();
            Play.Click(Device);
            Play.Wait(0.5f);
            Play.Click(Controls + "ModuleCountIncrement");
            Play.Click(Controls + "HardcoreToggle");
            Play.Click(Controls + "StartButton");
            Assert.True(Play.Logged("Enter gameplay: freeplay"));

            // After the restart, the count of 4 and hardcore ON must come back from what pressing
            // start saved.
            Restart();
            Play.StartInSetupRoom();
            Play.Click(Device);
            Play.Wait(0.5f);
            Assert.Equal("4", Play.Text(Displays + "ModuleCountText"));
            Assert.Equal("ON", Play.Text(Displays + "HardcoreText"));
        }
    }
}
