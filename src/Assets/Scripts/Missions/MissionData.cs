using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// A mission as it is written in the missions data file: its name (the mission's ID) and the
    /// fields of Mission. MissionManager makes the Mission from it.
    /// </summary>
    [Serializable]
    [XmlType("Mission")]
    public class MissionData
    {
        public string Name;
        public string DisplayName = string.Empty;
        public string Description = string.Empty;
        public string DeveloperNotes = string.Empty;
        public bool IsDebugMission;
        public TutorialTypeEnum TutorialType;
        public GeneratorSetting GeneratorSetting = new GeneratorSetting();
        public string PhotoMaterialVR;
        public string PhotoMaterialNonVR;
        public bool PacingEventsEnabled;
    }
}
