/*
 * Plain data types for stats and achievements: per-id definitions, per-id saved values, and Stats,
 * the serializable container keyed by id.
 */
using System;
using UnityEngine;
using Assets.Scripts.Utility;

namespace Assets.Scripts.Stats
{
    public class AchievementInfo
    {
        public AchievementType Type;
        public string Stat;
        public int StatUnlockValue;
    }

    public class StatData
    {
        public int IntValue;
    }

    public class AchievementData
    {
        public DateTime TimeUnlocked;
    }

    public class StatInfo
    {
        public StatType Type;
    }

    [Serializable]
	public class Stats
	{
	    public SerializableDictionary<string, StatData> StatsData;
        public SerializableDictionary<string, AchievementData> AchievementsData;

		/// <summary>
		/// Both dictionaries start empty rather than null.
		/// </summary>
		public Stats()
		{
		    this.StatsData = new SerializableDictionary<string, StatData>();
            this.AchievementsData = new SerializableDictionary<string, AchievementData>();
		}
	}
}
