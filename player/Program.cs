using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scenes;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads the engine's first scene and runs frames, fed by the
/// commands on standard input or in the file given as the first argument (one command a line).
/// </summary>
public static class Program
{
	const float FrameStep = 1f / 30f;
	const string FirstScene = "loadingScene";

	public static int Main(string[] args)
	{
		TextReader input = Console.In;
		if (args.Length > 0 && File.Exists(args[0])) input = new StreamReader(args[0]);

		GameScenes.Register();
		if (!EngineHost.HasScene(FirstScene))
		{
			Console.Error.WriteLine("The scene '" + FirstScene + "' is missing: no scene is registered under that name.");
			return 1;
		}
		Application.LoadLevel(FirstScene);
		EngineHost.Step(FrameStep);

		string line;
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			try
			{
				if (!Run(words)) break;
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException)
			{
				Console.Error.WriteLine("Command '" + line.Trim() + "': " + e.Message);
			}
		}
		return 0;
	}

	static bool Run(string[] words)
	{
		string argument = string.Join(" ", words.Skip(1));
		switch (words[0])
		{
			case "wait":
				EngineHost.Run(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture), FrameStep);
				return true;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), argument);
				EngineHost.PressKey(key);
				EngineHost.ReleaseKey(key);
				Frames(2);
				return true;
			case "pad":
				EngineHost.PressPad(argument);
				EngineHost.ReleasePad(argument);
				Frames(2);
				return true;
			case "click":
				Press(argument, 0f);
				return true;
			case "hold":
				int split = argument.LastIndexOf(' ');
				Press(argument.Substring(0, split), float.Parse(argument.Substring(split + 1), System.Globalization.CultureInfo.InvariantCulture));
				return true;
			case "drag":
				string[] d = argument.Split(' ');
				Drag(float.Parse(d[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(d[1], System.Globalization.CultureInfo.InvariantCulture));
				return true;
			case "rclick":
				EngineHost.PressMouseButton(1);
				EngineHost.ReleaseMouseButton(1);
				Frames(2);
				return true;
			case "look":
				Look();
				return true;
			case "quit":
				Application.Quit();
				return false;
			default:
				throw new ArgumentException("unknown command");
		}
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !EngineHost.QuitRequested; i++) EngineHost.Step(FrameStep);
	}

	/// <summary>Moves the mouse onto the object at that hierarchy path, presses, and releases after the given time.</summary>
	static void Press(string path, float seconds)
	{
		GameObject target = EngineHost.Find(path);
		if (target == null) throw new ArgumentException("no active object at " + path);
		Camera camera = Camera.main;
		if (camera == null) throw new InvalidOperationException("no main camera");
		Collider collider = target.GetComponentInChildren<Collider>();
		Vector3 point = collider != null ? collider.bounds.center : target.transform.position;
		EngineHost.SetMousePosition(camera.WorldToScreenPoint(point));
		Frames(1);
		EngineHost.PressMouseButton(0);
		Frames(1);
		if (seconds > 0f) EngineHost.Run(seconds, FrameStep);
		EngineHost.ReleaseMouseButton(0);
		Frames(1);
	}

	/// <summary>Holds the left button where the mouse is and moves it by (dx, dy) pixels over a few frames.</summary>
	static void Drag(float dx, float dy)
	{
		const int Steps = 10;
		Vector3 start = Input.mousePosition;
		EngineHost.PressMouseButton(0);
		Frames(1);
		for (int i = 1; i <= Steps; i++)
		{
			EngineHost.SetMousePosition(start + new Vector3(dx, dy, 0f) * i / Steps);
			Frames(1);
		}
		EngineHost.ReleaseMouseButton(0);
		Frames(1);
	}

	/// <summary>Prints every active text with its path: the screen.</summary>
	static void Look()
	{
		List<string> lines = new List<string>();
		foreach (TMPro.TextMeshPro text in UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshPro>())
			if (Visible(text.renderer, text.color)) lines.Add(PathOf(text.transform) + ": " + text.text);
		foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			if (Visible(text.renderer, text.color)) lines.Add(PathOf(text.transform) + ": " + text.text);
		Console.WriteLine("--- look ---");
		foreach (string l in lines) Console.WriteLine(l.Replace("\n", "\\n"));
		Console.WriteLine("------------");
	}

	/// <summary>A text shows unless its renderer is off or it is faded out.</summary>
	static bool Visible(Renderer renderer, Color color)
	{
		return (renderer == null || renderer.enabled) && color.a > 0f;
	}

	static string PathOf(Transform t)
	{
		string path = t.gameObject.name;
		for (Transform p = t.parent; p != null; p = p.parent) path = p.gameObject.name + "/" + path;
		return path;
	}
}
