using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// The server stand-ins on a free loopback port, reached through the proxy setting.
public class Servers
{
	public WebApplication app;
	public string proxy;

	public Servers()
	{
		// Binding port 0 gets a free port from the system. The listener is stopped so the server
		// can bind that port.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		proxy = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var scores = System.IO.Path.GetTempFileName();
		// Ten players get scores of 1100 minus 100 times their rank: player1 has 1000 and player10
		// has 100.
		File.WriteAllLines(scores, Enumerable.Range(1, 10).Select(i => "player" + i + " " + (1100 - i * 100)));
		app = KinkServers.Build(new[] { "--Urls", proxy, "--ScoresFile", scores, "--ForumUsers", "alice", "--SecretKey", "YOUR_SECRET_KEY" });
		app.StartAsync().Wait();
	}

	public void Dispose() { app.StopAsync().Wait(); }
}

public class ServerTests : Game, IDisposable
{
	Servers servers = new Servers();

	public ServerTests()
	{
		HttpClient.DefaultProxy = new WebProxy(servers.proxy);
		// recorded is static, so lines from earlier tests are cleared.
		KinkServers.recorded.Clear();
	}

	public void Dispose() { servers.Dispose(); }

	static string Text(string key) { return LanguageManager.GetText(key); }

	static void OpenScores(int score)
	{
		GUIAbout.unlocked = true;
		WaitFor(() => Trace.state == 0);
		Trace.score = score;
		GUISettingss.startNewGame = true;
		Click("Scores");
		Run("frames 3");
	}

	static void Post(string name)
	{
		Click("Username");
		Run("type " + name);
		Click("Post");
		Run("wait 1.1", "frames 3");
	}

	[Fact]
	public void TheScoresScreenShowsTheGlobalList()
	{
		OpenScores(0);
		// Names come with a leading space and blank lines between them, and scores use thousands
		// separators.
		Assert.True(Shows("\n" + string.Join("\n\n", Enumerable.Range(1, 10).Select(i => " player" + i))));
		Assert.True(Shows("\n1,000\n\n900\n\n800\n\n700\n\n600\n\n500\n\n400\n\n300\n\n200\n\n100"));
	}

	[Fact]
	public void APostedScoreIsStoredAndShown()
	{
		OpenScores(1050);
		Post("alice");
		Assert.True(GUIScores.posted);
		Assert.Equal("alice", PlayerPrefs.GetString("Username"));
		Assert.StartsWith("\n alice\n\n player1\n", GUI.drawn.First(i => i.text.Contains("player1")).text);
		Assert.StartsWith("\n1,050\n\n1,000\n", GUI.drawn.First(i => i.text.Contains("1,000")).text);
	}

	[Fact]
	public void ANameNotOnTheForumIsAskedToRegister()
	{
		OpenScores(1050);
		// A name missing from ForumUsers gets CLEAR from the forum check, so the score is not
		// posted and the register message shows.
		Post("mallory");
		Assert.True(Shows(Text("ScoresRegister")));
		Assert.False(GUIScores.posted);
	}

	[Fact]
	public void AServerThatCannotBeReachedIsSaid()
	{
		// This overrides the constructor's proxy, so fetching the list and posting both fail.
		HttpClient.DefaultProxy = new WebProxy(Unreachable);
		OpenScores(1050);
		Assert.True(Shows(Text("ScoresInternetToGet")));
		Post("alice");
		Assert.True(Shows(Text("ScoresInternetToPost")));
	}

	[Fact]
	public void TheRegisterServersRefusalTakesTheCoinsAway()
	{
		GUIAbout.koins = 3;
		WildTrace();
		Run("frames 2");
		Assert.Contains(KinkServers.recorded, r => r.StartsWith("register checkkey.php refused"));
		Assert.Equal(0, GUIAbout.koins);
		Assert.Equal("Game", Application.loadedLevelName);
		WildTrace();
		WaitFor(() => Application.loadedLevelName == "About");
	}

	[Fact]
	public void AnalyticsEventsReachTheStatsServer()
	{
		WaitFor(() => Trace.state == 0);
		Click("Scores");
		Run("frames 3", "quit");
		// The event name is taken from the query between "&event=" and the next "&". Start Game is
		// left out, so only the two scene loads and the quit are compared, in order.
		var events = KinkServers.recorded.Where(r => r.StartsWith("analytics event")).Select(r => r.Split("&event=")[1].Split('&')[0]);
		Assert.Equal(new[] { "Load Scene", "Load Scene", "Quit Game" }, events.Where(e => e != "Start Game"));
		Assert.Contains(KinkServers.recorded, r => r.StartsWith("analytics device ?DeviceModel="));
	}
}
