/*
 * Each test class derives from this class. xUnit makes a new instance for every test, so the
 * constructor resets the static state that every test touches. Parallel runs are turned off
 * because all of this state is shared.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh start of the game for each test: the start's scenes, a prefs file of its own, a seeded curve.
public class Game
{
	public string prefs = System.IO.Path.GetTempFileName();
	/// <summary>
	/// This is the default HTTP proxy, so the game's requests go to this loopback port instead of
	/// the real hosts unless a test sets another proxy.
	/// </summary>
	public const string Unreachable = "http://127.0.0.1:9";

	public Game()
	{
		PlayerPrefs.file = prefs;
		System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy(Unreachable);
		Player.objects.Clear();
		// These statics outlive test instances, so every flag a test may change is reset here.
		Player.ended = Player.closed = Player.quitSent = Input.mouseButton = GUIAbout.unlocked = GUISettingss.relaxMode = GUISettingss.thickTrace = false;
		GUIAbout.koins = GUISettingss.scoresList = 0;
		GUISettingss.selectionLevel = 1;
		GUISettingss.startNewGame = true;
		GUISettingss.username = "Username";
		UnityEngine.Random.seed = 1;
		KinkPlayer.Start();
		// One frame draws the first screen, so Click can find its items.
		Run("frames 1");
	}

	public static void Run(params string[] commands) { foreach (var c in commands) KinkPlayer.Run(c); }

	public static bool Shows(string text) { return GUI.drawn.Any(i => i.text == text); }

	public static GUIItem Drawn(string text) { return GUI.drawn.First(i => i.text == text); }

	/// <summary>
	/// GUI rects count y down from the top, but clicks count it up from the bottom. For example, a
	/// rect at y 20 with height 40 on a 600-pixel screen is clicked at y 560.
	/// </summary>
	public static void Click(string text) { var r = Drawn(text).rect; Run(string.Format("click {0} {1}", r.x + r.width / 2, Screen.height - r.y - r.height / 2)); }

	/// <summary>
	/// After 3000 frames the assert fails, so a condition that never holds ends the test instead of
	/// hanging it.
	/// </summary>
	public static void WaitFor(Func<bool> condition) { for (var i = 0; i < 3000 && !condition(); i++) Run("frames 1"); Assert.True(condition()); }

	public static string Mouse(Vector3 world)
	{
		var p = KinkPlayer.SceneCamera().WorldToScreenPoint(world);
		// Invariant formatting keeps a decimal point in the command text under any culture.
		return FormattableString.Invariant($"{p.x} {p.y}");
	}

	// Holds the button down along the given points of the curve, each for `frames` frames.
	public static void TraceAlong(int from, int to, int frames)
	{
		Run("down " + Mouse(global::Path.pathPoints[from]));
		for (var i = from + 1; i <= to; i++)
		{
			Run("move " + Mouse(global::Path.pathPoints[i]));
			for (var f = 1; f < frames; f++) Run("frames 1");
		}
	}

	public static void WildTrace()
	{
		WaitFor(() => Trace.state == 0);
		Run("down 60 60");
		// The moves zigzag from x 60 to 234 while y alternates between 60 and 80. That gives 31
		// points that do not follow the curve.
		for (var i = 0; i < 30; i++) Run(string.Format("move {0} {1}", 60 + i * 6, 60 + i % 2 * 20));
		Run("up");
	}
}
