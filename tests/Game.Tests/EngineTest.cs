using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests: a fresh engine and a data folder of the test's own.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataDir;

        protected EngineTest()
        {
            EngineHost.Reset();
            DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Play.ClearLog();
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
