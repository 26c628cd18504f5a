/*
 * Tests the game's flow between screens. Each test starts from the fresh game that the Game
 * constructor builds. It drives input through Click, Run and WaitFor, then reads back static state
 * on Trace, Path, GUISettingss, GUIAbout and PlayerPrefs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests : Game
{
	/// <summary>
	/// A navigation button counts as marked when a drawn grid item with its text is the selected
	/// one.
	/// </summary>
	static bool Marked(string text) { return GUI.drawn.Any(i => i.kind == "grid" && i.selected && i.text == text); }

	[Fact]
	public void ANavigationClickLoadsItsScreenAndGameReturnsWhereItWas()
	{
		WaitFor(() => Trace.state == 0);
		// Level and node count are captured here so the test can check that going back to Game
		// resumes the same round instead of building a new curve.
		int level = Trace.level, nodes = global::Path.pathsize;
		Click("Scores");
		// One frame lets the click's scene load take effect before loadedLevelName is read.
		Run("frames 1");
		Assert.Equal("Scores", Application.loadedLevelName);
		Assert.True(Marked("Scores"));
		Click("Game");
		Run("frames 1");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(level, Trace.level);
		Assert.Equal(nodes, global::Path.pathsize);
		Assert.Equal("1", PlayerPrefs.GetInt("Level").ToString());
		// Losing a life and then pressing New Game brings lives back to 3. Level and curve size
		// still match the values captured before.
		WildTrace();
		Click("New Game");
		WaitFor(() => Trace.state == 0);
		Assert.Equal(3, Trace.lives);
		Assert.Equal(level, Trace.level);
		Assert.Equal(nodes, global::Path.pathsize);
	}

	[Fact]
	public void GameOverReachesTheScoresScreen()
	{
		// With unlocked set, losing the last life goes on to Game Over. Otherwise the first lost
		// life leads to About, as the unpaid-player test shows.
		GUIAbout.unlocked = true;
		WaitFor(() => Trace.state == 0);
		Trace.lives = 1;
		WildTrace();
		WaitFor(() => Shows("Game Over"));
		WaitFor(() => Application.loadedLevelName == "Scores");
		Assert.True(GUISettingss.startNewGame);
	}

	[Fact]
	public void AnUnpaidPlayersFirstLostLifeReachesAbout()
	{
		WildTrace();
		var lost = Time.time;
		WaitFor(() => Application.loadedLevelName == "About");
		// The switch to About comes about three seconds after the trace ends, with a tenth of a
		// second allowed for frame timing.
		Assert.InRange(Time.time - lost, 3, 3.1f);
		Assert.True(GUISettingss.startNewGame);
	}

	[Fact]
	public void AFinishedGamesScoreIsInsertedInOrderInTheLocalTopTen()
	{
		// Slot 9 holds the top score. Inserting 500 between 1000 and 300 moves 300 down from slot
		// 8 to slot 7, and slot 6 stays 0.
		PlayerPrefs.SetInt("MyScore9", 1000);
		PlayerPrefs.SetInt("MyScore8", 300);
		WaitFor(() => Trace.state == 0);
		Trace.score = 500;
		GUISettingss.startNewGame = true;
		Click("Scores");
		Run("frames 1");
		Click("Local");
		Run("frames 1");
		PlayerPrefs.file = prefs;
		Assert.Equal(new[] { 1000, 500, 300, 0 }, new[] { 9, 8, 7, 6 }.Select(i => PlayerPrefs.GetInt("MyScore" + i)));
		// The date stored with slot 8's score is the first ten characters of the current culture's
		// date-time string.
		Assert.Equal(DateTime.Now.ToString().Substring(0, 10), PlayerPrefs.GetString("DateScore8"));
		Assert.Matches(@"^2\. +\S+ +500$", GUI.drawn.First(i => i.text.StartsWith("2.")).text);
	}

	[Fact]
	public void PreferencesSavedOnQuitAreReadBackByTheNextStart()
	{
		// Quitting saves these values. In the next start, selectionLevel 2 shows as "Level  10"
		// and thickTrace shows as a trace width of 0.6.
		GUISettingss.selectionLevel = 2;
		GUISettingss.thickTrace = true;
		Run("quit");
		Assert.True(Player.ended);
		var home = Directory.CreateTempSubdirectory().FullName;
		// Pointing HOME at a temporary directory makes the child process read this copied prefs
		// file from the Linux Unity prefs path.
		var next = System.IO.Path.Combine(home, ".config/unity3d/quabeTix Games/Kink/prefs");
		Directory.CreateDirectory(System.IO.Path.GetDirectoryName(next));
		File.Copy(prefs, next);
		var start = new ProcessStartInfo("dotnet", "Kink.Example.dll") { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory };
		start.Environment["HOME"] = home;
		var game = Process.Start(start);
		// Closing standard input after the commands ends the child's input, so ReadToEnd returns
		// once it has run 200 frames and printed the screen.
		game.StandardInput.Write("frames 200\nscreen\n");
		game.StandardInput.Close();
		var shown = game.StandardOutput.ReadToEnd();
		Assert.Contains("\"Level  10\"", shown);
		Assert.Contains("line trace width 0.6", shown);
	}

	[Fact]
	public void EscapeQuitsOnTheSamsungBuildOnly()
	{
		Run("key escape");
		Assert.False(Player.ended);
		Application.platform = RuntimePlatform.Android;
		// Application.platform is static, so it is put back in finally to keep later tests on the
		// desktop platform.
		try { Run("key escape"); }
		finally { Application.platform = RuntimePlatform.LinuxPlayer; }
		Assert.True(Player.ended);
		Assert.Equal(1, PlayerPrefs.GetInt("Level"));
	}
}
