using System.Linq;
using Assets.Scripts.Manual;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using Assets.Scripts.Stats;

namespace Assets.Scripts.Progression
{
    /// <summary>
    /// The player's progress across runs: games started, missions beaten, tutorials seen, bomb
    /// classes unlocked, module types disarmed and the last freeplay settings. Created and loaded
    /// on first access to Instance; every change is saved at once.
    /// </summary>
    public class ProgressionManager
    {
        public static readonly string PROGRESSION_PATH = "progression.xml";

        protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ProgressionManager));

        protected static ProgressionManager instance;
        public static ProgressionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ProgressionManager();
                }
                return instance;
            }
        }

        protected ProgressionData progress;

        protected ProgressionManager()
        {
            LoadProgress();
        }

        protected void LoadProgress()
        {
            ProgressionData loaded;
            if (AbstractFileUtility.Instance.LoadFile(PROGRESSION_PATH, out loaded, true) && loaded != null)
            {
                progress = loaded;
                logger.InfoFormat("Loaded progress: {0} games started, {1} missions beaten.", progress.StartedGameCount, progress.BeatenMissionIDs.Count);
            }
            else
            {
                logger.Info("No progress found, starting fresh.");
                progress = new ProgressionData();
            }
        }

        protected void SaveProgress()
        {
            AbstractFileUtility.Instance.Save(PROGRESSION_PATH, progress, true);
        }

        public void RecordStartedAGame()
        {
            progress.StartedGameCount++;
            SaveProgress();
        }

        public void RecordBeatMission(string missionID)
        {
            if (!progress.BeatenMissionIDs.Contains(missionID))
            {
                logger.InfoFormat("Mission beaten for the first time: {0}", missionID);
                progress.BeatenMissionIDs.Add(missionID);
                SaveProgress();
                RecordSectionProgress(missionID);
            }
        }

        /// <summary>
        /// A section's progress stat counts its beaten missions; its id is the section's title
        /// followed by "progress" ("The Basics" -> "thebasicsprogress").
        /// </summary>
        protected void RecordSectionProgress(string missionID)
        {
            foreach (Assets.Scripts.BombBinder.SectionMetaData section in MissionManager.Instance.MissionDB.TableOfContents.Sections)
            {
                if (section.MissionIDs.Contains(missionID))
                {
                    string statID = section.Title.ToLowerInvariant().Replace(" ", "") + "progress";
                    if (StatsIDs.StatInfo.ContainsKey(statID))
                    {
                        StatsManager.Instance.ReplaceStatValue(statID, section.MissionIDs.Count(HasBeatenMission));
                    }
                }
            }
        }

        public bool HasBeatenMission(string missionID)
        {
            return progress.BeatenMissionIDs.Contains(missionID);
        }

        public void RecordHasCompletedControlsTutorial()
        {
            if (!progress.HasCompletedControlsTutorial)
            {
                progress.HasCompletedControlsTutorial = true;
                SaveProgress();
            }
        }

        /// <summary>
        /// The demo setting AlwaysShowControlsTutorial makes the tutorial count as never done.
        /// </summary>
        public bool HasCompletedControlsTutorial()
        {
            bool alwaysShow = DemoManager.Instance.Settings != null && DemoManager.Instance.Settings.AlwaysShowControlsTutorial;
            return progress.HasCompletedControlsTutorial && !alwaysShow;
        }

        public void RecordHasWatchedGameOverview()
        {
            if (!progress.HasWatchedGameOverview)
            {
                progress.HasWatchedGameOverview = true;
                SaveProgress();
            }
        }

        public void RecordUnlockedBombClass(string bombClass)
        {
            if (!progress.UnlockedBombClasses.Contains(bombClass))
            {
                logger.InfoFormat("Bomb class unlocked: {0}", bombClass);
                progress.UnlockedBombClasses.Add(bombClass);
                SaveProgress();
            }
        }

        /// <summary>
        /// True once the bomb class of the manual this build expects has been unlocked.
        /// </summary>
        public bool HasUnlockedCurrentBombClass()
        {
            return progress.UnlockedBombClasses.Contains(ManualMetaData.BOMB_CLASSIFICATION);
        }

        public void RecordDisarmedComponent(ComponentTypeEnum componentType)
        {
            if (!progress.DisarmedComponentTypes.Contains(componentType))
            {
                progress.DisarmedComponentTypes.Add(componentType);
                SaveProgress();
                StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_MODULE_TYPE_PROGRESS, progress.DisarmedComponentTypes.Count);
            }
        }

        /// <summary>
        /// Freeplay is open from the start; nothing in the progress locks it.
        /// </summary>
        public bool CanPlayFreeplay()
        {
            return true;
        }

        /// <summary>
        /// A copy of the settings of the last freeplay game started, or null if there was none.
        /// </summary>
        public FreeplaySettings GetLastFreeplaySettings()
        {
            if (progress.LastFreeplaySettings == null)
            {
                return null;
            }
            return (FreeplaySettings)progress.LastFreeplaySettings.Clone();
        }

        /// <summary>
        /// A copy is kept, so later changes to the caller's settings are not saved with it.
        /// </summary>
        public void RecordLastFreeplaySettings(FreeplaySettings settings)
        {
            progress.LastFreeplaySettings = (FreeplaySettings)settings.Clone();
            SaveProgress();
        }
    }
}
