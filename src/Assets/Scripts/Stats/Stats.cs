/*
 * StatsIDs holds the string keys plus static tables of unlock rules, and StatsManager is a lazily
 * created singleton that keeps every stat and achievement record in memory. Initialize loads one
 * base64-encoded XML file through AbstractFileUtility. Stat changes update that data, notify
 * listeners and check the stat-progress achievements. One-time achievements are stored with a
 * timestamp. WriteStatsSaveData writes the file back only when something changed since the last
 * save, so Initialize must come first and saving is left to the caller.
 */
using Assets.Scripts.Platform;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Stats
{
	#region StatsIDs
	/// <summary>
	/// Achievement rules: a StatProgress entry fires once its named stat reaches StatUnlockValue,
	/// so allmoderate fires at moderateprogress 7. The firstbomb entry keeps AchievementInfo's
	/// default values.
	/// </summary>
	public class StatsIDs
	{
		// Achievements
		public static readonly string ACHIEVEMENT_ID_FIRST_BOMB = "firstbomb";
		public static readonly string ACHIEVEMENT_ID_ALL_THE_BASICS = "allthebasics";
		public static readonly string ACHIEVEMENT_ID_ALL_MODERATE = "allmoderate";
		public static readonly string ACHIEVEMENT_ID_ALL_NEEDY = "allneedy";
		public static readonly string ACHIEVEMENT_ID_ALL_CHALLENGING = "allchallenging";
		public static readonly string ACHIEVEMENT_ID_ALL_EXTREME = "allextreme";
		public static readonly string ACHIEVEMENT_ID_ALL_EXOTIC = "allexotic";
		public static readonly string ACHIEVEMENT_ID_DISARM_EACH_MODULE = "disarmeachmodule";
		public static readonly string ACHIEVEMENT_ID_100_MODULES_DISARMED = "100modulesdisarmed";
		public static readonly string ACHIEVEMENT_ID_100_DEFUSED = "100defused";

		// Stats
		public static readonly string STAT_THE_BASICS = "thebasicsprogress";
		public static readonly string STAT_MODERATE = "moderateprogress";
		public static readonly string STAT_NEEDY = "needyprogress";
		public static readonly string STAT_CHALLENGING = "challengingprogress";
		public static readonly string STAT_EXTREME = "extremeprogress";
		public static readonly string STAT_EXOTIC = "exoticprogress";
		public static readonly string STAT_MODULE_TYPE_PROGRESS = "moduletypeprogress";
		public static readonly string STAT_STRIKES = "totalstrikes";
		public static readonly string STAT_MODULES_DISARMED = "totalmodulesdisarmed";
		public static readonly string STAT_BOMBS_EXPLODED = "totalbombsexploded";
		public static readonly string STAT_BOMBS_DEFUSED = "totalbombsdefused";

		// Local configuration of data
		public static readonly Dictionary<string, AchievementInfo> AchievementInfo = new Dictionary<string, AchievementInfo>() {
			{ ACHIEVEMENT_ID_FIRST_BOMB, new AchievementInfo() },
			{ ACHIEVEMENT_ID_ALL_THE_BASICS, new AchievementInfo() {Type = AchievementType.StatProgress, Stat = STAT_THE_BASICS, StatUnlockValue = 4} },
			{ ACHIEVEMENT_ID_ALL_MODERATE, new AchievementInfo() { Type = AchievementType.StatProgress, Stat = STAT_MODERATE, StatUnlockValue = 7 }},
			{ ACHIEVEMENT_ID_ALL_NEEDY, new AchievementInfo() { Type = AchievementType.StatProgress, Stat = STAT_NEEDY, StatUnlockValue = 4 }},
			{ ACHIEVEMENT_ID_ALL_CHALLENGING, new AchievementInfo() { Type = AchievementType.StatProgress, Stat = STAT_CHALLENGING, StatUnlockValue = 6 }},
			{ ACHIEVEMENT_ID_ALL_EXTREME, new AchievementInfo() { Type = AchievementType.StatProgress, Stat = STAT_EXTREME, StatUnlockValue = 4 }},
			{ ACHIEVEMENT_ID_ALL_EXOTIC, new AchievementInfo() { Type = AchievementType.StatProgress, Stat = STAT_EXOTIC, StatUnlockValue = 6 }},
			{ ACHIEVEMENT_ID_DISARM_EACH_MODULE, new AchievementInfo() { Type = AchievementType.StatProgress, Stat = STAT_MODULE_TYPE_PROGRESS, StatUnlockValue = 11 }},
			{ ACHIEVEMENT_ID_100_MODULES_DISARMED, new AchievementInfo() { Type = AchievementType.StatProgress, Stat = STAT_MODULES_DISARMED, StatUnlockValue = 100 }},
			{ ACHIEVEMENT_ID_100_DEFUSED, new AchievementInfo() { Type = AchievementType.StatProgress, Stat = STAT_BOMBS_DEFUSED, StatUnlockValue = 100 }},
		};
		/// <summary>
		/// Lists every stat ID with a default StatInfo; StatsManager in this file does not read
		/// this table and accepts any stat ID string.
		/// </summary>
		public static readonly Dictionary<string, StatInfo> StatInfo = new Dictionary<string, StatInfo>() {
			{ STAT_THE_BASICS, new StatInfo() },
			{ STAT_MODERATE, new StatInfo() },
			{ STAT_NEEDY, new StatInfo() },
			{ STAT_CHALLENGING, new StatInfo() },
			{ STAT_EXTREME, new StatInfo() },
			{ STAT_EXOTIC, new StatInfo() },
			{ STAT_MODULE_TYPE_PROGRESS, new StatInfo() },
			{ STAT_STRIKES, new StatInfo() },
			{ STAT_MODULES_DISARMED, new StatInfo() },
			{ STAT_BOMBS_EXPLODED, new StatInfo() },
			{ STAT_BOMBS_DEFUSED, new StatInfo() },
		};
	}
	#endregion
	

	#region StatsManager
	public class StatsManager
	{
		#region Events

		public delegate void StatChangedEvent(string id, StatData statData);
		public StatChangedEvent OnStatChanged;

		public delegate void AchievementUnlockedEvent(string id, bool firstUnlock);
		public AchievementUnlockedEvent OnAchievementUnlocked;

		/// <summary>
		/// OnSyncWithServers runs at the start of every WriteStatsSaveData call, even when nothing
		/// needs saving; OnDisplayAchievements runs only from DisplayNewAchievements.
		/// </summary>
		public System.Action OnSyncWithServers;
		public System.Action OnDisplayAchievements;

		#endregion

		#region Fields
		protected bool initialized = false;

		// Determines whether there has been a change in stats that needs saving.
		// Stat changes should only be saved when we check at the end of the level
		// as doing a save each time a new stat is set might be expensive.
		protected bool saveRequired = false;

		/// <summary>
		/// Null until Initialize runs, and every getter and recorder dereferences it.
		/// </summary>
		protected Stats stats;

		protected static StatsManager instance;
		/// <summary>
		/// Creating the manager does no loading; that waits for Initialize.
		/// </summary>
		public static StatsManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StatsManager();                                    
				}
				return instance;
			}            
		}

		protected readonly string STATS_FILENAME = "stats.xml";

		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(StatsManager));
		#endregion

		#region Methods
		/// <summary>
		/// True only for IDs present in AchievementsData, which this class fills only through
		/// RecordAchievementUnlock, so StatProgress achievements are not found here.
		/// </summary>
		public bool GetAchievementUnlocked(string id)
		{
			return stats.AchievementsData.ContainsKey(id);
		}

		public int GetStatIntValue(string id)
		{
			// Unknown IDs read as 0, the same baseline RecordStatChange uses.
			if (stats.StatsData.ContainsKey(id))
			{
				return stats.StatsData[id].IntValue;
			}

			return 0;
		}

		public void Initialize()
		{
			// The guard makes later calls no-ops, so the file is loaded at most once per manager.
			if (!initialized)
			{
				initialized = true;
				stats = LoadStats(STATS_FILENAME);
				PrintStatsSummary();
			}
		}

		protected void PrintStatsSummary()
		{
			logger.Info("Recorded Stats:");
			foreach (KeyValuePair<string, StatData> element in stats.StatsData)
			{
				logger.InfoFormat("{0}: IntValue: {1}", element.Key, element.Value.IntValue);
			}
			logger.Info("Recorded Achievements:");
			foreach (KeyValuePair<string, AchievementData> element in stats.AchievementsData)
			{
				logger.InfoFormat("{0}: unlocked at {1}", element.Key, element.Value.TimeUnlocked);
			}
		}

		public void RecordStatChange(string id, int delta)
		{
            // A missing stat counts as 0, so delta 1 gives 1; a stat at 5 with delta -2 becomes 3.
            int oldValue = 0;
            if (stats.StatsData.ContainsKey(id))
			{
                oldValue = stats.StatsData[id].IntValue;
			}

            int newValue = oldValue + delta;
			ReplaceStatValue(id, newValue);
		}

        public void ReplaceStatValue(string id, int newValue)
		{
            // The entry is created first so that reading oldValue below cannot throw on a new ID.
            if (!stats.StatsData.ContainsKey(id))
            {
                stats.StatsData[id] = new StatData();
            }

            int oldValue = stats.StatsData[id].IntValue;
            stats.StatsData[id].IntValue = newValue;
			// Set even when newValue equals the old value.
			saveRequired = true;

			// Update stats UI
			if (OnStatChanged != null)
			{
                OnStatChanged(id, stats.StatsData[id]);
			}

			logger.InfoFormat("Stat '{0}' changed from {1} to {2}", id, oldValue, newValue);

			#region Check progress achievements
			// Check all achievements
			foreach (KeyValuePair<string, AchievementInfo> entry in StatsIDs.AchievementInfo)
			{
				AchievementInfo info = entry.Value;
				// Every StatProgress achievement tied to this stat is checked on each change.
				if (info.Type == AchievementType.StatProgress && info.Stat == id)
				{
					if (newValue >= info.StatUnlockValue)
					{
                        // With threshold 100: going 99 to 100 reports a first unlock, 100 to 101
                        // fires again with false, and 101 to 50 fires nothing.
                        bool firstUnlock = oldValue < info.StatUnlockValue;

						if (OnAchievementUnlocked != null)
						{
                            OnAchievementUnlocked(entry.Key, firstUnlock);
						}
						logger.InfoFormat("Achievement '{0}' unlocked! ({1})", entry.Key, firstUnlock ? "first unlock" : "NOT first unlock");
					}
				}
			}
			#endregion
		}

		public void RecordAchievementUnlock(string id)
		{
			// The indexer throws KeyNotFoundException for an ID missing from the table.
			if (StatsIDs.AchievementInfo[id].Type != AchievementType.OneTime) 
			{
				logger.ErrorFormat("Attempting to unlock achievement that is not AchievementType.OneTime. ID: {0}\nThis achievement type should likely be tracked by stats changes instead.", id);
				return;
			}

            // A repeat unlock keeps the original timestamp and does not mark a save, but still
            // raises the event with firstUnlock false.
            bool firstUnlock = !stats.AchievementsData.ContainsKey(id);
            if (firstUnlock)
            {
                stats.AchievementsData[id] = new AchievementData()
                {
                    TimeUnlocked = DateTime.Now
                };
				saveRequired = true;
            }

			if (OnAchievementUnlocked != null)
			{
                OnAchievementUnlocked(id, firstUnlock);
			}
            logger.InfoFormat("Achievement '{0}' unlocked! ({1})", id, firstUnlock ? "first unlock" : "NOT first unlock");
		}

		public void WriteStatsSaveData()
		{
			if (OnSyncWithServers != null)
			{
				OnSyncWithServers();
			}

			if (saveRequired)
			{                
				string base64StatsString;
				// The stats object is serialized to UTF-8 XML in memory, and those bytes are
				// base64-encoded into the string handed to the file utility.
				using (MemoryStream stream = new MemoryStream())
				{
					// Write from memory to stream
					XmlTextWriter xtw = new XmlTextWriter(stream, Encoding.UTF8);
					XmlSerializer xs = new XmlSerializer(typeof(Stats));
					xs.Serialize(xtw, stats);

					// Write from memory into a base64 string
					base64StatsString = Convert.ToBase64String(stream.ToArray());
				}

				AbstractFileUtility.Instance.Save(STATS_FILENAME, base64StatsString, true);

				// Cleared only after Save returns, so if Save throws the flag stays set and the
				// next call writes again.
				saveRequired = false;
			}
		}

		public void DisplayNewAchievements()
		{
			if (OnDisplayAchievements != null)
			{
				OnDisplayAchievements();
			}
		}

		/// <summary>
		/// Loads the stats.
		/// </summary>
		/// <param name="filename">The relative path to the stats file.</param>
		protected Stats LoadStats(string filename)
		{
			logger.InfoFormat("Loading stats from {0}...", filename);

			Stats result;            
			string base64StatsString;
			bool loadSuccess = AbstractFileUtility.Instance.LoadFile(
				filename,
				out base64StatsString,
				true);

			if (loadSuccess)
			{
				// Any failure while decoding the base64 or deserializing the XML is logged, and
				// play starts from an empty Stats.
				try
				{
					byte[] byteArray = Convert.FromBase64String(base64StatsString);

					using (MemoryStream ms = new MemoryStream(byteArray))
					{
						XmlTextReader xtr = new XmlTextReader(ms);
						// Clearing the resolver stops the reader from fetching external DTDs or
						// entities.
						xtr.XmlResolver = null;
						result = new XmlSerializer(typeof(Stats)).Deserialize(xtr) as Stats;
					}
				}
				catch (Exception e)
				{
					logger.WarnFormat("Failed to load stats because of {0}", e);
					result = new Stats();
				}
			}
			else
			{
				logger.Info("No stats found.");
				result = new Stats();
			}

			return result;            
		}
		#endregion
	}
	#endregion
}
