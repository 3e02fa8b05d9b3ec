/*
 * Serializable demo-mode switches: Mode starts Off, every flag starts false, there is no custom
 * table of contents, and the section name is empty until changed.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Assets.Scripts.Settings
{
    [System.Serializable]
    public class DemoSettings
    {
        public enum DemoModeEnum
        {
            Off,
            Conference,
            FromFile,
        }

        public enum CustomTableOfContents
        {
            None,
            Conference,
        }

        public DemoModeEnum Mode;
        public bool DisableAlarmClockSound;
        public bool SkipVerificationFlow;
        public bool HideManualWebsiteReference;
        public bool ForgetLastGameSettings;
        public bool AlwaysShowControlsTutorial;
        public bool ShowFirstTimeMissionOnInitialBombBinderPickup;
        public bool HideProgressionStamps;
        public bool HideTimerInMirrorOverlay;
        public CustomTableOfContents CustomToC;
        public string ConferenceToCSectionName;

        /// <summary>
        /// The string is set to empty rather than left null, so a freshly built object holds no
        /// null reference.
        /// </summary>
        public DemoSettings()
        {
            Mode = DemoModeEnum.Off;
            DisableAlarmClockSound = false;
            SkipVerificationFlow = false;
            HideManualWebsiteReference = false;
            ForgetLastGameSettings = false;
            AlwaysShowControlsTutorial = false;
            ShowFirstTimeMissionOnInitialBombBinderPickup = false;
            HideProgressionStamps = false;
            HideTimerInMirrorOverlay = false;
            CustomToC = CustomTableOfContents.None;
            ConferenceToCSectionName = string.Empty;
        }

        /// <summary>
        /// Only Mode and the first four flags appear in this text. The remaining flags, CustomToC
        /// and ConferenceToCSectionName are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Mode: {0}], [DisableAlarmClockSound: {1}], [SkipVerificationFlow: {2}], [HideManualWebsiteReference: {3}], [ForgetLastGameSettings: {4}]", Mode, DisableAlarmClockSound, SkipVerificationFlow, HideManualWebsiteReference, ForgetLastGameSettings);
        }
    }
}
