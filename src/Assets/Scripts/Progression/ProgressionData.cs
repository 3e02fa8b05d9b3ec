using System;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;

namespace Assets.Scripts.Progression
{
    /// <summary>
    /// The player's progress as it is saved to disk by ProgressionManager.
    /// </summary>
    [Serializable]
    public class ProgressionData
    {
        public int StartedGameCount;
        public List<string> BeatenMissionIDs = new List<string>();
        public bool HasCompletedControlsTutorial;
        public bool HasWatchedGameOverview;
        public List<string> UnlockedBombClasses = new List<string>();
        public List<ComponentTypeEnum> DisarmedComponentTypes = new List<ComponentTypeEnum>();

        /// <summary>
        /// Null until the first freeplay game is started.
        /// </summary>
        public FreeplaySettings LastFreeplaySettings;
    }
}
