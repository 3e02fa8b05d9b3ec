/*
 * Checks that stats and achievements are counted, saved and read back at the next start, merged
 * with the store's values, and written out as analytics rows, and that the P key writes a snapshot
 * folder. A helper starts a one-module wires round through the gameplay tests' helpers and cuts
 * the first wire. The tests then compare the stats manager, the files in the data directory and
 * the store's stat and achievement tables.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Stats;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Stats and achievements, their file and the store's merge; analytics rows; the problem snapshot.</summary>
    public class StatsTests : EngineTest
    {
        static void DefuseAWiresBomb()
        {
            GameplayTests.Start(GameplayTests.WiresMission(120f, 1, false));
            GameplayTests.Cut(GameplayTests.Modules()[0], 0);
            // The wait lets the defusal finish and its stats and files be written before the
            // caller checks them.
            Play.Wait(6f);
        }

        [Fact]
        public void ADefusedRoundSavesItsStatsAndTheFirstBombAchievementAndTheNextStartReadsThem()
        {
            DefuseAWiresBomb();

            Assert.True(Play.Logged("Achievement 'firstbomb' unlocked! (first unlock)"));
            Assert.Equal(1, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_BOMBS_DEFUSED));
            Assert.Equal(1, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_MODULE_TYPE_PROGRESS));
            Assert.Equal(1, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_MODULES_DISARMED));
            Assert.True(File.Exists(Path.Combine(DataDir, "stats.xml")));
            // Exactly one analytics file is expected, and its rows are matched by the event name
            // between commas.
            string[] rows = File.ReadAllLines(Directory.GetFiles(Path.Combine(DataDir, "analytics")).Single());
            Assert.Contains(rows, row => row.Contains(",ObjectPass,"));
            Assert.Contains(rows, row => row.Contains(",GeneratorSeed,"));

            // After the restart the saved count of 1 is read back, so the second defusal logs the
            // change from 1 to 2 and the achievement as not a first unlock.
            Restart();
            DefuseAWiresBomb();
            Assert.True(Play.Logged("Stat 'totalbombsdefused' changed from 1 to 2"));
            Assert.True(Play.Logged("Achievement 'firstbomb' unlocked! (NOT first unlock)"));
        }

        [Fact]
        public void TheStoreMergeKeepsTheLargerStatAndRecordsRemoteAchievementsLocally()
        {
            // The store starts with 7 strikes, more than the fresh local stats, and with an
            // achievement the local side has not unlocked.
            SteamUserStats.Stats[StatsIDs.STAT_STRIKES] = 7;
            SteamUserStats.Achievements[StatsIDs.ACHIEVEMENT_ID_FIRST_BOMB] = true;

            GameplayTests.Start(GameplayTests.WiresMission(120f, 1, false));
            Play.Frames(2);

            Assert.Equal(7, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_STRIKES));
            Assert.True(StatsManager.Instance.GetAchievementUnlocked(StatsIDs.ACHIEVEMENT_ID_FIRST_BOMB));

            // Cutting the second wire strikes, and the stat goes from the merged 7 to 8 in the
            // store too.
            GameplayTests.Cut(GameplayTests.Modules()[0], 1);
            Assert.Equal(8, SteamUserStats.Stats[StatsIDs.STAT_STRIKES]);
        }

        [Fact]
        public void PWritesASnapshotWithTheLogAndAScreenshot()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            // HOME points at the data directory, with a Desktop folder created inside it, so the
            // snapshot lands there; the finally block restores the old value even if an assert
            // fails.
            Environment.SetEnvironmentVariable("HOME", DataDir);
            Directory.CreateDirectory(Path.Combine(DataDir, "Desktop"));
            try
            {
                Play.Start();
                Play.Wait(2f);
                Play.Key(KeyCode.P);

                // The snapshot folder is searched for anywhere below the data directory, and it
                // must be the only one.
                string snapshot = Directory.GetDirectories(DataDir, "Snapshot_*", SearchOption.AllDirectories).Single();
                Assert.Single(Directory.GetFiles(snapshot, "*.log"));
                Assert.True(File.Exists(Path.Combine(snapshot, "screenshot_0.png")));
                Assert.Contains("Saving snapshot to", File.ReadAllText(Directory.GetFiles(snapshot, "*.log")[0]));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }
    }
}
