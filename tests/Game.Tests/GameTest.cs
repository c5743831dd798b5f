using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the engine stand-in afresh with its own save folder, and drives frames and input the way
/// the player does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir;

	static string ThisFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

	protected GameTest()
	{
		// The stand-in finds Assets/ by walking up from the working folder: start at the project.
		Environment.CurrentDirectory = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile()), "..", ".."));
		SaveDir = Path.Combine(Path.GetTempPath(), "vngame-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(SaveDir);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveDir);
	}

	protected void Start(string scene, int frames = 1)
	{
		Host.Start(scene);
		Host.Run(frames);
	}

	protected void Wait(int frames) { Host.Run(frames); }
	protected void Key(KeyCode key, int frames = 2) { Host.Key(key); Host.Run(frames); }
	protected void Click(float x, float y, int frames = 3) { Host.Click(x, y); Host.Run(frames); }

	protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

	protected static bool Loaded(string scene) { return Game.IsSceneLoaded(scene); }

	/// <summary>Screen position of an object as the tree shows it (the first one of that path).</summary>
	protected static Vector2 At(string path)
	{
		Match m = Regex.Match(Host.Tree(), "(?m)^" + Regex.Escape(path) + @"  @\((-?\d+),(-?\d+)\)");
		Xunit.Assert.True(m.Success, path);
		return new Vector2(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
	}

	protected static void ClickOn(string path, int frames = 10) { Vector2 p = At(path); Host.Click(p.x, p.y); Host.Run(frames); }

	protected static bool Logged(string text) { return Host.Log.Exists(l => l.Contains(text)); }

	protected static MainScene Main { get { return Game.FindRootObject("MainScene").GetComponent<MainScene>(); } }

	/// <summary>The text in the story's message window.</summary>
	protected static string Message {
		get {
			GameObject text = GameObject.Find("MainScene/ROOT/MESSAGE/Message/parent/message/text");
			return text == null ? "" : text.GetComponent<TextMesh>().text;
		}
	}

	/// <summary>Presses Return until the message window shows the text.</summary>
	protected void AdvanceTo(string text, int presses = 40)
	{
		for (int i = 0; i < presses && !Message.Contains(text); i++) {
			Key(KeyCode.Return, 30);
		}
		Xunit.Assert.Contains(text, Message);
	}

	/// <summary>Runs frames until the condition holds; fails after the limit.</summary>
	protected static void WaitFor(Func<bool> condition, int limit = 1200)
	{
		for (int i = 0; i < limit; i++) {
			if (condition()) return;
			Host.Frame();
		}
		throw new Exception("condition not met after " + limit + " frames\n" + Host.Tree());
	}

	public void Dispose()
	{
		try { Directory.Delete(SaveDir, true); } catch (Exception) { }
	}
}
