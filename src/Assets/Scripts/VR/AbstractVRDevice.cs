using Assets.Scripts.VR.Oculus;

namespace Assets.Scripts.VR
{
    /// <summary>
    /// The headset: whether one is there, mirroring to the monitor, recentring, and the volume
    /// popup of headsets that have volume keys. This platform's headset is OculusVRDevice.
    /// </summary>
    public abstract class AbstractVRDevice
    {
        protected static AbstractVRDevice instance;

        public static AbstractVRDevice Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OculusVRDevice();
                }
                return instance;
            }
        }

        public abstract bool IsHMDPresent();

        /// <summary>
        /// Whether the headset's image is also shown on the monitor, for spectators.
        /// </summary>
        public abstract void SetMirrorDisplay(bool mirror);

        public abstract bool IsMirrorDisplay();

        /// <summary>
        /// Makes the direction the player faces now the game camera's forward.
        /// </summary>
        public abstract void RecenterGameCamera();

        public abstract bool IsVolumeControlSupported();

        /// <summary>
        /// Seconds since the volume last changed, or -1 if it never has.
        /// </summary>
        public abstract double GetTimeSinceLastVolumeChange();

        /// <summary>
        /// The volume as a level from 0 to 15.
        /// </summary>
        public abstract int GetVolumeLevel();
    }
}
