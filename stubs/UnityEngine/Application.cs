// Stand-in for the engine's Application, scene loading, Resources and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, Android = 11, PS4 = 25 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static readonly List<LogCallback> logCallbacks = new List<LogCallback>();

		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Fixed here, as isEditor and isPlaying above are; the engine reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string unityVersion { get { return "4.6.0"; } }

		/// <summary>The folder in GAME_DATA_DIR, else a folder under the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallbacks.Clear();
			if (handler != null) logCallbacks.Add(handler);
		}

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			foreach (LogCallback cb in logCallbacks.ToArray()) cb(condition, stackTrace, type);
		}

		public static void Quit()
		{
			if (EngineHost.QuitRequested) return;
			EngineHost.QuitRequested = true;
			Lifecycle.Broadcast("OnApplicationQuit", null);
		}

		public static void LoadLevel(string name) { SceneLoader.Request(name, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			SceneLoader.Request(name, op);
			return op;
		}

		/// <summary>
		/// Only logs the address; the engine opens it with the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		internal static void Reset()
		{
			loadedLevelName = "";
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal float progressValue;
		internal bool doneValue;

		public bool isDone { get { return doneValue; } }
		public float progress { get { return progressValue; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	/// <summary>Loads scenes at the end of a frame: the old scene's objects go (but DontDestroyOnLoad ones), the new one is built from the scene table.</summary>
	internal static class SceneLoader
	{
		const float LoadStep = 0.3f;
		static string pendingName;
		static AsyncOperation pendingOp;

		internal static void Request(string name, AsyncOperation op)
		{
			if (!EngineHost.HasScene(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingName = name;
			pendingOp = op;
		}

		internal static void EndOfFrame()
		{
			if (pendingName == null) return;
			if (pendingOp != null)
			{
				pendingOp.progressValue = Mathf.Min(0.9f, pendingOp.progressValue + LoadStep);
				if (pendingOp.progressValue < 0.9f || !pendingOp.allowSceneActivation) return;
			}
			string name = pendingName;
			AsyncOperation op = pendingOp;
			pendingName = null;
			pendingOp = null;
			Load(name);
			if (op != null)
			{
				op.progressValue = 1f;
				op.doneValue = true;
			}
		}

		static void Load(string name)
		{
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (go.destroyed || go.isTemplate || go.transform.parent != null || go.dontDestroyOnLoad) continue;
				Lifecycle.Destroy(go);
			}
			Application.loadedLevelName = name;
			Time.LevelLoaded();
			EngineHost.BuildScene(name);
			Lifecycle.Broadcast("OnLevelWasLoaded", EngineHost.SceneIndex(name));
		}

		internal static void Reset()
		{
			pendingName = null;
			pendingOp = null;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }

		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
			Cloner.FillAssetDefaults(o);
			return o;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public static class Resources
	{
		/// <summary>The output's Resources/ folder, where the text resources are copied.</summary>
		public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path)
		{
			Object o = EngineHost.LoadResource(path);
			if (o != null) return o;
			// Unlike the engine, which loads assets built into Resources, this stub falls back to
			// files in Folder, matched by file name without extension, and wraps any match as a
			// TextAsset.
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string match = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file);
			if (match == null) return null;
			return new TextAsset(File.ReadAllText(match)) { name = file };
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return (Object[])Object.TypedArray(type, Object.live.Where(o => !o.destroyed && type.IsInstanceOfType(o)).ToList());
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Reported done at once and frees nothing, and UnloadAsset below does nothing; the
			// engine releases unreferenced assets.
			return new AsyncOperation { progressValue = 1f, doneValue = true };
		}

		public static void UnloadAsset(Object asset) { }
	}

	public static class Debug
	{
		/// <summary>A development build only when GAME_DEVELOPMENT_BUILD=1.</summary>
		public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("GAME_DEVELOPMENT_BUILD") == "1"; } }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine(text);
			Application.Log(text, "", type);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored here, as in the other overloads; the engine uses it to
		/// point at the object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception);
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		public static void LogException(Exception exception, Object context) { LogException(exception); }

		/// <summary>
		/// These do nothing here; the engine draws the lines in the editor's Scene view, and Break
		/// pauses the editor.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void Break() { }
	}
}
