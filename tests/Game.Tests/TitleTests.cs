/*
 * Boots the game from its loading scene, waits on the title prompt, then checks what the boot
 * logged and wrote and how the first input is handled. Each test reaches the prompt through the
 * same helper and then sends one input. A mouse click or a pad button continues and sets the
 * matching control type, while Escape asks to quit without continuing.
 */
using System.IO;
using Assets.Scripts.Input;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start: the loading scene boots the game and waits on the title for the player.</summary>
    public class TitleTests : EngineTest
    {
        void ReachTitle()
        {
            Play.Start();
            // Eight seconds is the time allowed for loading to reach the prompt.
            Play.Wait(8f);
            Assert.True(Play.Shows("Press a button or click to continue"));
        }

        [Fact]
        public void BootLogsAndWritesTheSettingsFiles()
        {
            ReachTitle();

            // Logging is set up once per process, from the game's logConfig resource.
            Assert.True(log4net.LogManager.GetRepository().Configured);
            Assert.True(Play.Logged("Bundle Version: 1.0.0"));
            Assert.True(Play.Logged("Finished loading"));
            Assert.True(Play.Shows("Bomb Defusal Manual version"));
            Assert.True(File.Exists(Path.Combine(DataDir, "playerSettings.xml")));
        }

        [Fact]
        public void AClickContinuesWithTheMouse()
        {
            ReachTitle();

            // Only the press is sent; two frames let the title read it and switch the control
            // type.
            EngineHost.PressMouseButton(0);
            Play.Frames(2);

            Assert.Equal(ControlType.Mouse, KTInputManager.Instance.CurrentControlType);
            Assert.True(Play.Logged("Received mouse input to continue"));
        }

        [Fact]
        public void APadButtonContinuesWithTheGamepad()
        {
            ReachTitle();

            Play.Pad("Action1");

            Assert.Equal(ControlType.Gamepad, KTInputManager.Instance.CurrentControlType);
            Assert.True(Play.Logged("Received button input to continue"));
        }

        [Fact]
        public void EscapeQuitsInsteadOfContinuing()
        {
            ReachTitle();

            Play.Key(KeyCode.Escape);

            Assert.True(EngineHost.QuitRequested);
            // No continue may be logged, so Escape did not also start loading the main scene.
            Assert.False(Play.Logged("to continue, loading main scene"));
        }
    }
}
