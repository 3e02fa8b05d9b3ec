using System;
using Assets.Scripts.Settings;

namespace Assets.Scripts.Records
{
    /// <summary>
    /// The record of one round, kept by RecordManager.
    /// </summary>
    [Serializable]
    public class GameRecord
    {
        public string MissionID;

        /// <summary>
        /// Null for mission rounds.
        /// </summary>
        public FreeplaySettings FreeplaySettings;

        public GameResultEnum Result;

        /// <summary>
        /// Seconds left on the bomb's timer when the round ended.
        /// </summary>
        public float TimeRemaining;

        public float RealTimeElapsed;

        /// <summary>
        /// In the order they were given; the last one is the strike that set the bomb off.
        /// </summary>
        public StrikeSource[] Strikes = new StrikeSource[0];
    }
}
