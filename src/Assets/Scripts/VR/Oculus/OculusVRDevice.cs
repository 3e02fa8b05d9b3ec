using UnityEngine;

namespace Assets.Scripts.VR.Oculus
{
    /// <summary>
    /// The Oculus headset on PC, through OVRManager. It has no volume keys of its own, so no volume
    /// change is ever reported.
    /// </summary>
    public class OculusVRDevice : AbstractVRDevice
    {
        protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(OculusVRDevice));

        protected const int MAX_VOLUME_LEVEL = 15;

        protected bool mirrorDisplay;

        public override bool IsHMDPresent()
        {
            return OVRManager.isHmdPresent;
        }

        public override void SetMirrorDisplay(bool mirror)
        {
            logger.InfoFormat("Mirror display: {0}", mirror);
            mirrorDisplay = mirror;
        }

        public override bool IsMirrorDisplay()
        {
            return mirrorDisplay;
        }

        /// <summary>
        /// Recentres the headset's tracking, then the rig of the player controller in the scene,
        /// if there is one.
        /// </summary>
        public override void RecenterGameCamera()
        {
            OVRManager.display.RecenterPose();

            PlayerController playerController = Object.FindObjectOfType<PlayerController>();
            if (playerController != null && playerController.CameraRig != null)
            {
                playerController.CameraRig.Recenter();
            }
        }

        public override bool IsVolumeControlSupported()
        {
            return false;
        }

        public override double GetTimeSinceLastVolumeChange()
        {
            return -1;
        }

        public override int GetVolumeLevel()
        {
            return Mathf.RoundToInt(AudioListener.volume * MAX_VOLUME_LEVEL);
        }
    }
}
