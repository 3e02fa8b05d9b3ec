using System.Collections.Generic;
using System.Linq;
using Assets.Scenes;
using Assets.Scripts.Logging;
using TMPro;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The player's hands for the tests, as the start (player/Program.cs) plays: frames, keys,
    /// gamepad controls, clicks on objects by hierarchy path, and the texts on screen.
    /// </summary>
    public static class Play
    {
        public const float Frame = 1f / 30f;

        public static void Start(string scene = "loadingScene")
        {
            GameScenes.Register();
            Application.LoadLevel(scene);
            EngineHost.Step(Frame);
        }

        /// <summary>
        /// From the start to the setup room, with the mouse, for a player who has unlocked the bomb
        /// class and done the controls tutorial (so the first run's screens don't show).
        /// </summary>
        public static void StartInSetupRoom()
        {
            Assets.Scripts.Progression.ProgressionManager.Instance.RecordUnlockedBombClass(Assets.Scripts.Manual.ManualMetaData.BOMB_CLASSIFICATION);
            Assets.Scripts.Progression.ProgressionManager.Instance.RecordHasCompletedControlsTutorial();
            Start();
            Wait(8f);
            EngineHost.PressMouseButton(0);
            EngineHost.ReleaseMouseButton(0);
            Wait(4f);
        }

        public static void Wait(float seconds) { EngineHost.Run(seconds, Frame); }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) EngineHost.Step(Frame);
        }

        public static void Key(KeyCode key)
        {
            EngineHost.PressKey(key);
            EngineHost.ReleaseKey(key);
            Frames(2);
        }

        public static void Pad(string control)
        {
            EngineHost.PressPad(control);
            EngineHost.ReleasePad(control);
            Frames(2);
        }

        public static GameObject Find(string path)
        {
            GameObject go = EngineHost.Find(path);
            Xunit.Assert.True(go != null, "no active object at " + path);
            return go;
        }

        /// <summary>Moves the mouse onto the object and clicks; holds for the given time first.</summary>
        public static void Click(string path, float holdSeconds = 0f)
        {
            Click(Find(path), holdSeconds);
        }

        /// <summary>As Click by path, for an object found by reference (one of the modules of a kind).</summary>
        public static void Click(GameObject target, float holdSeconds = 0f)
        {
            Collider collider = target.GetComponentInChildren<Collider>();
            Vector3 point = collider != null ? collider.bounds.center : target.transform.position;
            EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(point));
            Frames(1);
            EngineHost.PressMouseButton(0);
            Frames(1);
            if (holdSeconds > 0f) Wait(holdSeconds);
            EngineHost.ReleaseMouseButton(0);
            Frames(1);
        }

        public static void RightClick()
        {
            EngineHost.PressMouseButton(1);
            EngineHost.ReleaseMouseButton(1);
            Frames(2);
        }

        /// <summary>The active texts by hierarchy path, as `look` prints them.</summary>
        public static Dictionary<string, string> Texts()
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            foreach (TextMeshPro t in Object.FindObjectsOfType<TextMeshPro>())
                if ((t.renderer == null || t.renderer.enabled) && t.color.a > 0f) texts[PathOf(t.transform)] = t.text;
            foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>())
                if ((t.renderer == null || t.renderer.enabled) && t.color.a > 0f) texts[PathOf(t.transform)] = t.text;
            return texts;
        }

        public static string Text(string path)
        {
            string text;
            return Texts().TryGetValue(path, out text) ? text : null;
        }

        public static bool Shows(string text)
        {
            return Texts().Values.Any(t => t != null && t.Contains(text));
        }

        static SaveOnRequestAppender LogAppender()
        {
            return log4net.LogManager.GetRepository().GetAppenders().OfType<SaveOnRequestAppender>().FirstOrDefault();
        }

        /// <summary>The game's log since the test began (once the game has set up its logging).</summary>
        public static List<string> Log()
        {
            SaveOnRequestAppender appender = LogAppender();
            return appender == null ? new List<string>() : appender.GetEvents().Select(e => e.RenderedMessage).ToList();
        }

        public static bool Logged(string text)
        {
            return Log().Any(m => m.Contains(text));
        }

        public static void ClearLog()
        {
            SaveOnRequestAppender appender = LogAppender();
            if (appender != null) appender.Clear();
        }

        public static string PathOf(Transform t)
        {
            string path = t.gameObject.name;
            for (Transform p = t.parent; p != null; p = p.parent) path = p.gameObject.name + "/" + path;
            return path;
        }
    }
}
