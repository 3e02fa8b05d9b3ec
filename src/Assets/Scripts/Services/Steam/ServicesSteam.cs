/*
 * Connects the game's stats system to Steam. Initialize creates the Steamworks.NET manager object
 * once. OnDataLoaded then subscribes to StatsManager events and asks Steam for the user's current
 * stats, but only if Steam came up. When Steam answers, OnUserStatsReceived merges remote and
 * local achievements and keeps the larger value of each stat. After that, local stat changes and
 * one-time unlocks are written to Steam's local cache, and StoreStats uploads them whenever
 * StatsManager asks to sync or to display achievements.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using log4net;

using Steamworks;

using Assets.Scripts.Stats;

namespace Assets.Scripts.Services.Steam
{
    public class ServicesSteam : AbstractServices
    {
        /// <summary>
        /// These guards let Initialize and OnDataLoaded act only on their first call, so repeated
        /// calls add no second manager and no duplicate event handlers.
        /// </summary>
        protected bool initialized;
        protected bool dataLoaded;

        protected CGameID gameID;
        /// <summary>
        /// Kept in a field because a Steamworks.NET callback stops firing once its object is
        /// garbage collected.
        /// </summary>
        private Callback<UserStatsReceived_t> userStatsReceivedCallback;

        public ServicesSteam()
        {
        }

        protected static new ILog logger = LogManager.GetLogger(typeof(ServicesSteam));

        public override void Initialize()
        {
            base.Initialize();

            if (!initialized)
            {
                initialized = true;

                // The SteamManager component starts Steamworks.NET. SteamManager.Initialized
                // reports whether that worked, and later code checks it before calling Steam.
                new GameObject("Steamworks.NET SteamManager").AddComponent<SteamManager>();
                if (SteamManager.Initialized)
                {
                    logger.InfoFormat("Steamworks.NET is initialized. Now logged in as {0}!", SteamFriends.GetPersonaName());
                }
                else
                {
                    logger.Warn("STEAM HAS FAILED TO INITIALIZE. All steam features will be disabled for this game session. This likely means that the game was launched with Steam not running.");
                }
            }
        }

        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            if (!dataLoaded)
            {
                dataLoaded = true;
                // Nothing is subscribed when Steam did not start, so the handlers below only ever
                // run with a working Steam connection.
                if (SteamManager.Initialized)
                {
                    gameID = new CGameID(SteamUtils.GetAppID());
                    StatsManager.Instance.OnStatChanged += this.StatChangedEvent;
                    StatsManager.Instance.OnAchievementUnlocked += this.AchievementUnlockedEvent;
                    StatsManager.Instance.OnSyncWithServers += this.SyncWithServers;
                    // Both syncing and displaying achievements push pending changes through
                    // StoreStats.
                    StatsManager.Instance.OnDisplayAchievements += this.SyncWithServers;

                    // The result of RequestCurrentStats arrives asynchronously in
                    // OnUserStatsReceived, so the callback is registered before the request is
                    // made.
                    userStatsReceivedCallback = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
                    bool result = SteamUserStats.RequestCurrentStats();
                    if (!result)
                    {
                        logger.ErrorFormat("Failed to request current stats from Steam! What does this mean? I don't know!");
                    }
                }
            }
        }

        protected void OnUserStatsReceived(UserStatsReceived_t param)
        {
            logger.InfoFormat("Received user stats from Steam for game id {0}", param.m_nGameID);
            // Steam may deliver stats for another app id, and only answers for this game's id are
            // merged.
            if ((ulong)gameID == param.m_nGameID)
            {
                if (param.m_eResult == EResult.k_EResultOK)
                {
                    // A remote unlock that is missing locally gets recorded locally, except for
                    // StatProgress achievements. A local unlock that Steam lacks, or whose Steam
                    // state could not be read, is recorded again.
                    foreach (KeyValuePair<string, AchievementInfo> pair in StatsIDs.AchievementInfo)
                    {
                        bool unlockedLocally = StatsManager.Instance.GetAchievementUnlocked(pair.Key);
                        bool unlockedRemotely = false;
                        bool success = SteamUserStats.GetAchievement(pair.Key, out unlockedRemotely);
                        if (success && unlockedRemotely && !unlockedLocally)
                        {
                            logger.InfoFormat("Steam achievement id {0} was unlocked remotely but is not unlocked locally. Recording unlock locally...", pair.Key);
                            if (StatsIDs.AchievementInfo[pair.Key].Type != AchievementType.StatProgress)
                            {
                                StatsManager.Instance.RecordAchievementUnlock(pair.Key);
                            }
                        }
                        else if (unlockedLocally && (!unlockedRemotely || !success))
                        {
                            logger.InfoFormat("Steam achievement id {0} was unlocked locally but might not be unlocked remotely. Recording unlock again just to make sure Steam is synced up...", pair.Key);
                            StatsManager.Instance.RecordAchievementUnlock(pair.Key);
                        }
                    }

                    // Each stat ends as the larger of the two values. Local 5 and remote 8 sets
                    // local to 8. Local 8 and remote 5 writes 8 again. Equal values are left
                    // alone. If the Steam value cannot be read, the local value is written again.
                    foreach (KeyValuePair<String, StatInfo> pair in StatsIDs.StatInfo)
                    {
                        var localStatVal = StatsManager.Instance.GetStatIntValue(pair.Key);

                        int remoteStatVal = 0;
                        bool remoteGetSuccess = SteamUserStats.GetStat(pair.Key, out remoteStatVal);

                        if (remoteGetSuccess && remoteStatVal > localStatVal)
                        {
                            logger.InfoFormat("Replacing stat value {0} with larger remote value {1}", pair.Key, remoteStatVal);
                            StatsManager.Instance.ReplaceStatValue(pair.Key, remoteStatVal);
                        }
                        else if ((remoteGetSuccess && (localStatVal > remoteStatVal)) || !remoteGetSuccess)
                        {
                            logger.InfoFormat("Replacing stat value {0} with larger local value {1}", pair.Key, localStatVal);
                            StatsManager.Instance.ReplaceStatValue(pair.Key, localStatVal);
                        }
                    }

                    logger.Info("Finished merging existing stats and achievements");
                    // Reached only on an OK result from this game's id, after both merge loops.
                    StatsManager.Instance.DisplayNewAchievements();
                }
                else
                {
                    logger.InfoFormat("RequestStats - failed, {0}", param.m_eResult);
                }
            }
        }

        /// <summary>
        /// SetStat only changes Steam's local copy. The value reaches Steam's servers on the next
        /// StoreStats in SyncWithServers.
        /// </summary>
        protected void StatChangedEvent(string id, StatData statData)
        {
            bool success = SteamUserStats.SetStat(id, statData.IntValue);

            if (success)
            {
                logger.InfoFormat("Successfully submitted stat id {0} change to int value {1} to Steam. This has not yet been synced to their server, though.", id, statData.IntValue);
            }
            else
            {
                logger.ErrorFormat("Failed to submitted stat id {0} change to int value {1} to Steam.", id, statData.IntValue);
            }
        }

        /// <summary>
        /// Only OneTime achievements listed in StatsIDs are set on Steam. Other types and unknown
        /// ids are logged and skipped, and firstTime is not used.
        /// </summary>
        protected void AchievementUnlockedEvent(string id, bool firstTime)
        {
            if (StatsIDs.AchievementInfo.ContainsKey(id) && StatsIDs.AchievementInfo[id].Type == AchievementType.OneTime)
            {
                bool success = SteamUserStats.SetAchievement(id);
                if (success)
                {
                    logger.InfoFormat("Successfully submitted achievement unlock to Steam. This has not yet been synced to their server, though.");
                }
                else
                {
                    logger.ErrorFormat("Failed to submit achievement unlock to Steam.");
                }
            }
            else
            {
                logger.InfoFormat("Choosing not to send achivement unlock to steam because achivement id {0} is not AchievementType.OneTime (or there is no achivement info for this id)", id);
            }
        }

        /// <summary>
        /// Uploads the stat and achievement changes cached by SetStat and SetAchievement. A false
        /// result is only logged.
        /// </summary>
        protected void SyncWithServers()
        {
            bool success = SteamUserStats.StoreStats();
            if (success)
            {
                logger.Info("Sent request to store stats to Steam.");
            }
            else
            {
                logger.Warn("Failed to send request to store stats to Steam. This might mean that there were no changes???");
            }
        }
    }
}
