// The start: does the Unity player's part. It builds Kink's scenes from the game's own classes and
// their inspector fields (art and sounds are blank placeholders), keeps one Analytiks object, loads
// Game and plays the commands read from stdin (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class KinkPlayer
{
	/// <summary>
	/// Shared by the navigation GUI's myColor and the curve's line material, so both report the
	/// same colour.
	/// </summary>
	static Color curveColor = new Color(0.16f, 0.8f, 0.8f, 0.6f);

	/// <summary>
	/// These helpers make placeholder assets that carry only a name, which is what screen output
	/// and the sound log print.
	/// </summary>
	static GUISkin Skin(string name) { return new GUISkin { name = name }; }
	static AudioClip Clip(string name) { return new AudioClip { name = name }; }
	static LineRenderer Line(string name) { return new GameObject(name).AddComponent<LineRenderer>(); }

	/// <summary>
	/// Builds the navigation GUI: Game and Scores call it last, and the Settings and About scenes
	/// consist of nothing else.
	/// </summary>
	static void Navigation()
	{
		var navigation = new GameObject("GUINavegation").AddComponent<GUINavegation>();
		navigation.skingrid = Skin("grid");
		navigation.myColor = curveColor;
		navigation.fontComic = new Font { name = "Comic" };
		navigation.fontGothic = new Font { name = "Gothic" };
	}

	/// <summary>
	/// Objects are created in the order that Player.Frame later sends them messages, so each frame
	/// Trace runs before the curve, TrialControl and navigation.
	/// </summary>
	static void Game()
	{
		var camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		var trace = new GameObject("Trace").AddComponent<Trace>();
		trace.gameObject.AddComponent<AudioSource>();
		trace.lr = Line("trace");
		trace.cap1 = Line("cap1");
		trace.cap2 = Line("cap2");
		trace.thisCamera = camera;
		trace.blueColor = new Color(0.2f, 0.4f, 1f, 1f);
		trace.circle = new Texture2D { name = "circle" };
		trace.messageSkin = Skin("message");
		trace.scoreSkin = Skin("score");
		trace.again = Clip("again");
		trace.back = Clip("back");
		trace.blip = Clip("blip");
		trace.next = Clip("next");
		trace.perfect = Clip("perfect");
		var path = new GameObject("curve").AddComponent<Path>();
		path.lr = path.gameObject.AddComponent<LineRenderer>();
		path.lr.material.SetColor("_Color", curveColor);
		trace.dot = new GameObject("Dot").AddComponent<Dot>().transform;
		// The dot starts at scale zero, which Screen reports as scale 0.00.
		trace.dot.localScale = Vector3.zero;
		var trial = new GameObject("TrialControl").AddComponent<TrialControl>();
		trial.gameObject.AddComponent<AudioSource>();
		trial.koin = Clip("koin");
		Navigation();
	}

	static void Scores()
	{
		var scores = new GameObject("GUIScores").AddComponent<GUIScores>();
		scores.skinleft = Skin("left");
		scores.skinright = Skin("right");
		scores.skinrest = Skin("rest");
		scores.skingrid = Skin("grid");
		Navigation();
	}

	public static void Start()
	{
		Player.scenes["Game"] = Game;
		Player.scenes["Scores"] = Scores;
		Player.scenes["Settings"] = Navigation;
		Player.scenes["About"] = Navigation;
		// Kept objects survive every Load, and since Analytiks is added before the first scene, it
		// is first in each frame's message order.
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("Analytiks").AddComponent<Analytiks>());
		Player.Load("Game");
	}

	/// <summary>
	/// Stops early once the game has ended, so frames or wait after quitting do nothing.
	/// </summary>
	static void Frames(int count) { for (var i = 0; i < count && !Player.ended; i++) Player.Frame(); }

	static void Mouse(string x, string y)
	{
		// The invariant culture makes "512.5" parse the same under any locale, and y counts up
		// from the bottom.
		Input.mousePosition = new Vector3(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture), 0);
	}

	// Plays one command; returns what `screen` shows, else an empty string.
	public static string Run(string line)
	{
		// Splits off the command at the first space: for "down 512 384", words is ["down", "512
		// 384"] and args is ["512", "384"].
		var words = line.Trim().Split(' ', 2);
		var args = words.Length > 1 ? words[1].Split(' ') : new string[0];
		switch (words[0])
		{
			case "frames": Frames(int.Parse(args[0])); break;
			// Seconds become whole frames at Time.deltaTime: "wait 0.5" gives 0.5 / (1/60) = 30
			// frames.
			case "wait": Frames((int)Math.Round(float.Parse(args[0], CultureInfo.InvariantCulture) / Time.deltaTime)); break;
			// Frame clears mouseButtonDown after this frame while mouseButton stays held until up,
			// so a drag is down, then moves, then up.
			case "down": Mouse(args[0], args[1]); Input.mouseButton = Input.mouseButtonDown = true; Frames(1); break;
			case "move": Mouse(args[0], args[1]); Frames(1); break;
			case "up": Input.mouseButton = false; Input.mouseButtonUp = true; Frames(1); break;
			// Reuses the text after the command, so click needs x and y like down, and it takes
			// two frames.
			case "click": Run("down " + words[1]); Run("up"); break;
			case "key": Input.keysDown.Add(args[0].ToLowerInvariant()); Frames(1); break;
			// Keeps the rest of the line with its spaces, and Frame clears it after one frame.
			case "type": Input.typed = words.Length > 1 ? words[1] : string.Empty; Frames(1); break;
			case "screen": return Screen();
			case "quit": Player.Close(); break;
			case "": break;
			default: Console.Error.WriteLine("unknown command: " + words[0]); break;
		}
		return string.Empty;
	}

	public static Camera SceneCamera() { return Player.objects.SelectMany(o => o.components).OfType<Camera>().FirstOrDefault(); }

	static string Mouse(Camera camera, Vector3 world)
	{
		var p = camera.WorldToScreenPoint(world);
		return string.Format("{0:0},{1:0}", p.x, p.y);
	}

	// What the last frame showed: GUI in mouse coordinates, lines and the dot, the sounds since the last screen.
	public static string Screen()
	{
		var text = new StringBuilder();
		text.AppendFormat("scene {0} frame {1} time {2:0.00}\n", Application.loadedLevelName, Player.frame, Time.time);
		foreach (var item in GUI.drawn.Where(i => i.text.Length > 0)) text.AppendLine(item.ToString());
		var camera = SceneCamera();
		if (camera != null)
		{
			foreach (var line in Player.objects.SelectMany(o => o.components).OfType<LineRenderer>())
				text.AppendFormat("line {0} width {1} colour {2} vertices {3}: {4}\n", line.gameObject.name, line.startWidth, line.material.GetColor("_Color"),
					line.positions.Length, string.Join(" ", line.positions.Select(p => Mouse(camera, p))));
			// The Game builder makes the camera and a Dot together, so when a camera is present,
			// First finds the dot.
			var dot = Player.objects.First(o => o.GetComponent<Dot>() != null).transform;
			text.AppendFormat("dot {0} scale {1:0.00} {2}\n", Mouse(camera, dot.position), dot.localScale.x, Dot.animate ? "running" : "still");
		}
		// Holds the sounds and opened URLs since the previous screen, and clearing the log makes
		// each one appear only once.
		foreach (var entry in Player.log) text.AppendLine(entry);
		Player.log.Clear();
		return text.ToString();
	}

	public static void Main(string[] args)
	{
		// With a seed, Random.value and Range repeat the same sequence on each run.
		if (args.Length > 1 && args[0] == "--seed") UnityEngine.Random.seed = int.Parse(args[1]);
		Start();
		string line;
		while (!Player.ended && (line = Console.ReadLine()) != null) Console.Write(Run(line));
		Player.Close();
	}
}
