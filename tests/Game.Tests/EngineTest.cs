using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests: a fresh engine, the game's static state as a new process has it (its
    /// singletons, events and settings), and a data folder of the test's own.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        static List<KeyValuePair<FieldInfo, object>> initialStatics;

        protected readonly string DataDir;

        protected EngineTest()
        {
            EngineHost.Reset();
            ResetGameStatics();
            DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Environment.SetEnvironmentVariable("GAME_DEVELOPMENT_BUILD", null);
            Play.ClearLog();
        }

        /// <summary>Ends the game as a new process would begin it, keeping the data folder.</summary>
        protected static void Restart()
        {
            EngineHost.Reset();
            ResetGameStatics();
        }

        /// <summary>
        /// Puts every writable static field of the game back to the value its type initializer gave
        /// it (logging stays set up).
        /// </summary>
        static void ResetGameStatics()
        {
            if (initialStatics == null)
            {
                initialStatics = new List<KeyValuePair<FieldInfo, object>>();
                foreach (Type type in typeof(SceneManager).Assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters || type.Namespace == "Assets.Scripts.Logging") continue;
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.IsLiteral && !field.IsInitOnly)
                            initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
                }
            }
            foreach (KeyValuePair<FieldInfo, object> initial in initialStatics)
                initial.Key.SetValue(null, initial.Value);
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
