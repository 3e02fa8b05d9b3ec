/*
 * Starts the game with headset detection forced on or off and checks the mode, camera rig and
 * title prompt that result, plus the setup room's controls hint and the clean-up of a headset
 * camera's eye textures. Each start-up test sets OVRManager.HmdPresentOverride before Play.Start
 * so start-up sees it. Dispose sets it back to null so a forced value cannot carry into the next
 * test.
 */
using System.Linq;
using Assets.Scripts.Platform;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start with a headset requested: the headset rig when one is present, else the fallback.</summary>
    public class HeadsetTests : EngineTest
    {
        public override void Dispose()
        {
            // Reset before base.Dispose; the override is static, so it would otherwise outlive
            // this test.
            OVRManager.HmdPresentOverride = null;
            base.Dispose();
        }

        [Fact]
        public void AHeadsetGivesVRModeAndItsPrompt()
        {
            OVRManager.HmdPresentOverride = true;

            Play.Start();
            Play.Wait(8f);

            Assert.True(Play.Logged("HMD Detected"));
            Assert.True(AbstractPlatformUtil.Instance.IsVRMode());
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<KTOVRCameraRig>());
            // The headset prompt lacks "or click", which the monitor prompt in the other tests
            // has; this pair of asserts tells the two apart.
            Assert.True(Play.Shows("Press a button to continue"));
            Assert.False(Play.Shows("or click"));
        }

        [Fact]
        public void InTheHeadsetTheSetupRoomShowsTheHeadsetsControls()
        {
            OVRManager.HmdPresentOverride = true;
            // Recording the unlock and the finished tutorial skips the first-run screens, so the
            // pad press at the title leads straight to the setup room.
            Assets.Scripts.Progression.ProgressionManager.Instance.RecordUnlockedBombClass(Assets.Scripts.Manual.ManualMetaData.BOMB_CLASSIFICATION);
            Assets.Scripts.Progression.ProgressionManager.Instance.RecordHasCompletedControlsTutorial();

            Play.Start();
            Play.Wait(8f);
            Play.Pad("Action1");
            Play.Wait(4f);

            Assert.True(Play.Logged("Enter SetupState"));
            // Reading .material gives an instance whose name Unity suffixes with " (Instance)", so
            // the gamepad hint's material is matched by that full name.
            Assert.Equal("ControlsHintGamepad (Instance)", Play.Find("SetupState/SetupRoom(Clone)/ControlsHint").GetComponent<UnityEngine.Renderer>().material.name);
        }

        [Fact]
        public void AHeadsetWithVROffInTheSavedSettingsGivesTheMonitorsTitle()
        {
            OVRManager.HmdPresentOverride = true;
            // Saved before Play.Start so start-up reads it; a saved VRModeRequested of false keeps
            // the monitor mode even with a headset present.
            AbstractFileUtility.Instance.Save(KTInputManager.PLAYER_SETTINGS_PATH, new Assets.Scripts.Settings.PlayerSettings { VRModeRequested = false }, true);

            Play.Start();
            Play.Wait(8f);

            Assert.False(AbstractPlatformUtil.Instance.IsVRMode());
            Assert.True(Play.Shows("Press a button or click to continue"));
        }

        [Fact]
        public void TheHeadsetCamerasEyeTexturesGoWithIt()
        {
            GameObject go = new GameObject("Eye");
            go.AddComponent<Camera>();
            go.AddComponent<MorpheusCamera>();
            // The references are collected before the destroy so they can be checked afterwards.
            RenderTexture[] textures = go.GetComponentsInChildren<Camera>().Select(c => c.targetTexture).Where(t => t != null).ToArray();
            Assert.Equal(2, textures.Length);

            Object.Destroy(go);
            Play.Frames(2);

            // Unity's overloaded == reports a destroyed texture as null, so the check uses t ==
            // null; Assert.Null would test the reference only.
            Assert.All(textures, t => Assert.True(t == null));
        }

        [Fact]
        public void NoHeadsetFallsBackToTheMonitor()
        {
            OVRManager.HmdPresentOverride = false;

            Play.Start();
            Play.Wait(8f);

            // The fallback gives the fixed rig and the monitor's prompt instead of the headset
            // rig.
            Assert.True(Play.Logged("No HMD detected. Falling back to non-VR mode."));
            Assert.False(AbstractPlatformUtil.Instance.IsVRMode());
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<FixedCameraRig>());
            Assert.True(Play.Shows("Press a button or click to continue"));
        }
    }
}
