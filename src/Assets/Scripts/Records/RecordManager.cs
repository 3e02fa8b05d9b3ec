using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using UnityEngine;

namespace Assets.Scripts.Records
{
    /// <summary>
    /// Records each round (mission, settings, strikes, result) and keeps the finished rounds in a
    /// file across runs. Created and loaded on first access to Instance.
    /// </summary>
    public class RecordManager
    {
        public static readonly string RECORDS_PATH = "records.xml";

        protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(RecordManager));

        protected static RecordManager instance;
        public static RecordManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RecordManager();
                }
                return instance;
            }
        }

        protected List<GameRecord> records;
        protected GameRecord currentRecord;
        protected List<StrikeSource> currentStrikes = new List<StrikeSource>();

        // The bomb's total time, from which the time remaining is worked out at the end.
        protected float currentTotalTime;

        protected RecordManager()
        {
            LoadRecords();
        }

        protected void LoadRecords()
        {
            List<GameRecord> loaded;
            if (AbstractFileUtility.Instance.LoadFile(RECORDS_PATH, out loaded, true) && loaded != null)
            {
                records = loaded;
                logger.InfoFormat("Loaded {0} game records.", records.Count);
            }
            else
            {
                logger.Info("No game records found.");
                records = new List<GameRecord>();
            }
        }

        protected void SaveRecords()
        {
            AbstractFileUtility.Instance.Save(RECORDS_PATH, records, true);
        }

        /// <summary>
        /// Starts the record of a round. The freeplay settings are null for missions.
        /// </summary>
        public void StartNewRound(Mission mission, Bomb bomb, FreeplaySettings freeplaySettings)
        {
            currentRecord = new GameRecord
            {
                MissionID = mission.ID,
                FreeplaySettings = freeplaySettings != null ? (FreeplaySettings)freeplaySettings.Clone() : null
            };
            currentStrikes.Clear();
            currentTotalTime = bomb.TotalTime;
        }

        public void RecordStrike(StrikeSource strikeSource)
        {
            if (currentRecord == null)
            {
                logger.Warn("Strike given outside a round; not recorded.");
                return;
            }
            currentStrikes.Add(strikeSource);
            currentRecord.Strikes = currentStrikes.ToArray();
        }

        /// <summary>
        /// Ends the current round's record and saves it with the others.
        /// </summary>
        public void SetResult(GameResultEnum result, float bombTimeElapsed, float realTimeElapsed)
        {
            currentRecord.Result = result;
            currentRecord.TimeRemaining = Mathf.Max(0f, currentTotalTime - bombTimeElapsed);
            currentRecord.RealTimeElapsed = realTimeElapsed;
            logger.InfoFormat("Round result: {0} on {1}, {2:0.0} s remaining, {3} strikes.", result, currentRecord.MissionID, currentRecord.TimeRemaining, currentRecord.Strikes.Length);

            if (!records.Contains(currentRecord))
            {
                records.Add(currentRecord);
            }
            SaveRecords();
        }

        /// <summary>
        /// The round being played, or the last one played.
        /// </summary>
        public GameRecord GetCurrentRecord()
        {
            return currentRecord;
        }

        /// <summary>
        /// The defused round of the mission with the most time remaining (the earlier one on a
        /// tie), or null if the mission was never defused.
        /// </summary>
        public GameRecord GetBestRecordForMission(string missionID)
        {
            GameRecord best = null;
            foreach (GameRecord record in records)
            {
                if (record.MissionID == missionID && record.Result == GameResultEnum.Defused
                    && (best == null || record.TimeRemaining > best.TimeRemaining))
                {
                    best = record;
                }
            }
            return best;
        }

        public bool IsBestRecord(GameRecord record)
        {
            return record != null && GetBestRecordForMission(record.MissionID) == record;
        }
    }
}
