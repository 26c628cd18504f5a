/*
 * Tests single rounds of tracing with the game unlocked, so losing a life never leads to About.
 * Each test checks the level, score, lives and the next curve that follow a perfect, wild, short,
 * kinked or offset trace.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : Game
{
	public RoundTests() { GUIAbout.unlocked = true; }

	static void AssertCurveClosedOnScreen(int nodes)
	{
		WaitFor(() => Trace.state == 0);
		Assert.Equal(nodes, global::Path.nodes.Length);
		// A closed curve repeats its first node as its last, which is also why the first and last
		// path points nearly coincide.
		Assert.Equal(global::Path.nodes[0], global::Path.nodes[nodes - 1]);
		Assert.True(Vector3.Distance(global::Path.pathPoints[0], global::Path.pathPoints.Last()) < 0.01f);
		var curve = Player.objects.First(o => o.name == "curve").GetComponent<LineRenderer>();
		// Every point of the drawn curve must project inside the screen.
		Assert.All(curve.positions.Select(KinkPlayer.SceneCamera().WorldToScreenPoint), p => Assert.True(p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height));
	}

	[Fact]
	public void TracingTheCurveAtTheDotsPaceIsPerfect()
	{
		WaitFor(() => Shows("Start") && Shows("Trace the Curve"));
		WaitFor(() => Trace.state == 0);
		int level = Trace.level, score = Trace.score, nodes = global::Path.pathsize;
		// Two frames per path point is the pace that counts as keeping up with the dot.
		TraceAlong(0, global::Path.pathPoints.Count - 1, 2);
		Run("up");
		WaitFor(() => Shows("Perfect!"));
		Assert.Equal(level + 1, Trace.level);
		// A perfect trace adds 200 times the new level, plus up to one point per path point. For
		// example, reaching level 3 adds 600 plus at most pathPoints.Count.
		Assert.InRange(Trace.score - score - 200 * Trace.level, 0, global::Path.pathPoints.Count);
		Assert.True(Shows("Score  " + Trace.score) && Shows("Level  " + Trace.level));
		// A perfect trace gives the next curve two more nodes, while a wild trace gives it one
		// fewer.
		AssertCurveClosedOnScreen(nodes + 2);
	}

	[Fact]
	public void AWildTraceLevelsDownAndCostsALife()
	{
		AssertCurveClosedOnScreen(global::Path.pathsize);
		int level = Trace.level, nodes = global::Path.pathsize;
		WildTrace();
		WaitFor(() => Shows("Level Down"));
		Assert.Equal(level - 1, Trace.level);
		Assert.Equal(2, Trace.lives);
		Assert.Equal(2, GUI.drawn.Count(i => i.text == "circle"));
		AssertCurveClosedOnScreen(nodes - 1);
	}

	[Fact]
	public void ATraceOfUnderTenPointsIsDropped()
	{
		WaitFor(() => Trace.state == 0);
		// A trace of three points is under ten, so it is dropped: state stays 0, the trace line is
		// emptied and no life is lost. The 31-point trace after it does start.
		Run("down 100 100", "move 130 100", "move 160 100", "up");
		Assert.Equal(0, Trace.state);
		Assert.Empty(Player.objects.First(o => o.name == "trace").GetComponent<LineRenderer>().positions);
		Assert.Equal(3, Trace.lives);
		TraceAlong(0, 30, 2);
		Assert.Equal(1, Trace.state);
	}

	[Fact]
	public void TheDotReachingThePointerKinks()
	{
		WaitFor(() => Trace.state == 0);
		TraceAlong(0, 15, 2);
		Assert.True(Dot.animate);
		// This takes the path point 40 ahead of the dot in its direction, wrapped around. For
		// example, with 200 points, index 180 gives 20, or index 10 inverted gives 170.
		var ahead = (Dot.index + (Dot.inverted ? -40 : 40) + global::Path.pathPoints.Count) % global::Path.pathPoints.Count;
		Run("move " + Mouse(global::Path.pathPoints[ahead]));
		WaitFor(() => Trace.state != 1);
		WaitFor(() => Shows("Kinked"));
		Assert.Equal(2, Trace.lives);
	}

	[Theory]
	[InlineData(10, "Level Up", 1, 100)]
	[InlineData(20, "Try Again", 0, -100)]
	public void ATraceBesideTheCurveIsJudgedByHowFarItStrays(int pixels, string message, int levels, int points)
	{
		WaitFor(() => Trace.state == 0);
		int level = Trace.level;
		Trace.score = 5000;
		// This converts pixels to world units at ten units per screen height. For example, 10
		// pixels on a 600-pixel screen gives about 0.167.
		var beside = new Vector3(pixels * 2 * 5f / Screen.height, 0, 0);
		Run("down " + Mouse(global::Path.pathPoints[0] + beside));
		foreach (var p in global::Path.pathPoints.Skip(1)) Run("move " + Mouse(p + beside), "frames 1");
		Run("up");
		WaitFor(() => Shows(message));
		Assert.Equal(level + levels, Trace.level);
		// The score changes by points times level times selectionLevel, plus up to one point per
		// path point. At 20 pixels away the trace loses 100 per level.
		Assert.InRange(Trace.score - 5000 - points * Trace.level * GUISettingss.selectionLevel, 0, global::Path.pathPoints.Count);
	}
}
