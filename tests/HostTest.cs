using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts on a fresh engine and its own prefs file, as a new install.</summary>
    public abstract class HostTest : IDisposable
    {
        protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

        protected HostTest()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
            Restart();
        }

        /// <summary>A new process on the same prefs file: the engine and the game's singletons are dropped.</summary>
        protected static void Restart()
        {
            Simulation.Reset();
            foreach (Type t in new[] { typeof(PlayerData), typeof(TipsConfig), typeof(EndlessModeData), typeof(LevelManager) })
            {
                t.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
            FingerGuide.EnableFingerGride = true;
            FingerGuide.IsShowFingerGuide = false;
        }

        /// <summary>Runs host commands and returns what they printed.</summary>
        protected static string Run(params string[] commands)
        {
            StringWriter output = new StringWriter();
            foreach (string c in commands) GameHost.Run(c, output);
            return output.ToString();
        }

        /// <summary>A returning player with saved progress, set through the game's own calls.</summary>
        protected static void SavedProgress(int unlockStage, int unlockLevel)
        {
            PlayerData d = PlayerData.Instance;
            d.IsAccessGameFirst = false;
            d.Stamina = 50;
            d.Diamond = 50;
            d.UnlockStage = unlockStage;
            d.UnlockLevel = unlockLevel;
        }

        /// <summary>From the main menu: opens the level's panel, starts it and waits for the level scene.</summary>
        protected static void EnterLevel(int stage, int level)
        {
            Run("tap PlayBtn", "tap PageStage" + stage + "Btn", "tap Stage" + stage + "LevelsBtn", "tap Level" + stage + "-" + level, "tap StartBtn");
            Assert.True(Until(() => Application.loadedLevelName == "level" + stage + "-" + level, 300));
            // The level's scripts start and its balls appear.
            Run("frames 2");
        }

        /// <summary>Runs frames until the condition holds; false if it never does within the limit.</summary>
        protected static bool Until(Func<bool> condition, int maxFrames = 1200)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Simulation.Step();
            }
            return condition();
        }

        protected static string Screen() { return GameHost.ScreenText(); }

        protected static GameObject Find(string name) { return GameHost.Find(name); }

        protected static bool Shown(string name) { return Find(name) != null; }

        public void Dispose()
        {
            Simulation.Reset();
            File.Delete(PrefsFile);
        }
    }
}
