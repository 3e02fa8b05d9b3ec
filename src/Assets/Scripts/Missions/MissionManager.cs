using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Progression;
using UnityEngine;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// The missions and the table of contents, read from the missions data resource on first
    /// access to Instance. A mission's ID is its name.
    /// </summary>
    public class MissionManager
    {
        /// <summary>
        /// A Resources path, given without a file extension.
        /// </summary>
        public static readonly string MISSIONS_PATH = "Missions/missions";

        public static readonly string CONTROLS_TUTORIAL_MISSION_ID = "controlstutorial";
        public static readonly string GAME_OVERVIEW_MISSION_ID = "gameoverview";

        protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MissionManager));

        protected static MissionManager instance;
        public static MissionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MissionManager();
                }
                return instance;
            }
        }

        protected MissionDB missionDB;
        protected Dictionary<string, Mission> missions = new Dictionary<string, Mission>();

        /// <summary>
        /// Each read brings the sections' IsUnlocked up to date with the player's progress.
        /// </summary>
        public MissionDB MissionDB
        {
            get
            {
                UpdateUnlockedSections();
                return missionDB;
            }
        }

        protected MissionManager()
        {
            LoadMissions();
        }

        protected void LoadMissions()
        {
            TextAsset textAsset = Resources.Load<TextAsset>(MISSIONS_PATH);
            using (StringReader reader = new StringReader(textAsset.text))
            {
                missionDB = (MissionDB)new XmlSerializer(typeof(MissionDB)).Deserialize(reader);
            }

            foreach (MissionData data in missionDB.Missions)
            {
                missions.Add(data.Name, CreateMission(data));
            }

            logger.InfoFormat("Loaded {0} missions in {1} sections.", missions.Count, missionDB.TableOfContents.Sections.Count);
        }

        protected Mission CreateMission(MissionData data)
        {
            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.name = data.Name;
            mission.DisplayName = data.DisplayName;
            mission.Description = data.Description;
            mission.DeveloperNotes = data.DeveloperNotes;
            mission.IsDebugMission = data.IsDebugMission;
            mission.TutorialType = data.TutorialType;
            mission.GeneratorSetting = data.GeneratorSetting;
            mission.PhotoMaterialVR = data.PhotoMaterialVR;
            mission.PhotoMaterialNonVR = data.PhotoMaterialNonVR;
            mission.PacingEventsEnabled = data.PacingEventsEnabled;
            return mission;
        }

        /// <summary>
        /// Null for an unknown ID.
        /// </summary>
        public Mission GetMission(string missionID)
        {
            Mission mission;
            if (missionID != null && missions.TryGetValue(missionID, out mission))
            {
                return mission;
            }
            return null;
        }

        /// <summary>
        /// The first section is always unlocked. A later one unlocks once at least its
        /// PreviousSectionCompletionCountRequiredBeforeUnlock missions of the section before it
        /// have been beaten.
        /// </summary>
        protected void UpdateUnlockedSections()
        {
            List<SectionMetaData> sections = missionDB.TableOfContents.Sections;
            for (int i = 0; i < sections.Count; i++)
            {
                if (i == 0)
                {
                    sections[i].IsUnlocked = true;
                }
                else
                {
                    int beatenCount = sections[i - 1].MissionIDs.Count(id => ProgressionManager.Instance.HasBeatenMission(id));
                    sections[i].IsUnlocked = beatenCount >= sections[i].PreviousSectionCompletionCountRequiredBeforeUnlock;
                }
            }
        }
    }
}
