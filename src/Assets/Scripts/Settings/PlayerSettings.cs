/*
 * Serializable player preferences. Volumes are percentages that the music controllers divide by
 * 100, and rumble and VR mode default to on.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Assets.Scripts.Settings
{
    [System.Serializable]
    public class PlayerSettings
    {
        public bool RumbleEnabled  = true;
        public bool InvertTiltControls;
        public bool VRMirrorDisplay;
        public int MusicVolume = 100;
        public int SFXVolume = 100;
        public bool VRModeRequested = true;
    }
}
