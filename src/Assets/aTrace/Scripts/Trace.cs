/*
 * Turns a mouse or touch drag into a traced line, draws it with three LineRenderers and grades it
 * against `Path.pathPoints`, driving a round through the static `state` code. A press in state 0
 * starts tracing (1); each new sample finds its nearest path point, may blip, and after ten
 * samples sets the `Dot` running, which the pointer must not touch (22). Release grades the trace
 * into two distance sums (state 2), and state 3 erases the line through `Untrace` and flags
 * `Path.restart`. `score`, `level`, `lives` and `fadeCount` are static and also drive the HUD
 * drawn in `OnGUI`.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Trace : MonoBehaviour
{
	public AudioClip again;
	public AudioClip back;
	public AudioClip blip;
	public Color blueColor;
	public LineRenderer cap1;
	public LineRenderer cap2;
	public Texture2D circle;
	public Transform dot;
	public LineRenderer lr;
	public GUISkin messageSkin;
	public AudioClip next;
	public AudioClip perfect;
	public GUISkin scoreSkin;
	public Camera thisCamera;
	private int blipcount;
	private float dist;
	[System.NonSerialized]
	public static int fadeCount = 200;
	[System.NonSerialized]
	public static int fadeTarget;
	private int firstIndex;
	private float integrate1;
	private float integrate2;
	private int lastIndex;
	[System.NonSerialized]
	public static bool localPosted;
	private Vector3 lastPos;
	[System.NonSerialized]
	public static int level = 2;
	private int lineCount;
	private List<int> lineIndexes = new List<int>();
	private List<Vector3> linePoints = new List<Vector3>();
	[System.NonSerialized]
	public static int lives = 3;
	private string message =  string.Empty;
	private Vector3[] points;
	private string prevMessage =  string.Empty;
	[System.NonSerialized]
	public static int score;
	[System.NonSerialized]
	public static int state = 4;
	/// <summary>
	/// World-space distance within which a sample counts as reaching its nearest path point;
	/// `Start` sets it by difficulty.
	/// </summary>
	private float threshold= 0.1f;
	
	public virtual void Start()
	{
		state = 4;
		fadeTarget = 0;
		blueColor.a = Path.alfa;
		if (GUISettingss.thickTrace == true) {
			lr.SetWidth(0.6f, 0.6f);
			cap1.SetWidth(0.6f, 0.6f);
			cap2.SetWidth(0.6f, 0.6f);
		}
		lr.material.SetColor("_Color", blueColor);
		cap1.material.SetColor("_Color", blueColor);
		cap2.material.SetColor("_Color", blueColor);
		var tempc1 = messageSkin.label.normal.textColor;
		tempc1.a = 0;
		messageSkin.label.normal.textColor = tempc1;
		scoreSkin.label.normal.textColor = GUINavegation.newColor;
		if (GUISettingss.startNewGame == true) {
			state = 4;
			message = LanguageManager.GetText("Start");
			localPosted = false;
			score = 0;
			lives = 3;
			// Starting level grows by 4 per difficulty step, e.g. selectionLevel 1 gives 6 and 2
			// gives 10.
			level = 2 + GUISettingss.selectionLevel * 4;
		}
		if (GUISettingss.selectionLevel == 0) {
			threshold = 0.2f;
		}
		if (GUISettingss.selectionLevel == 1) {
			threshold = 0.15f;
		}
		if (GUISettingss.selectionLevel == 2) {
			threshold = 0.1f;
		}
	}
	
	/// <summary>
	/// Writes only the vertices from `lineCount` on, so `lineCount` must match what is already set;
	/// when `linePoints` shrinks, the vertex count drops and the loop writes nothing. The caps are
	/// short segments extending each end outward along its last segment, hidden while there are
	/// fewer than two points.
	/// </summary>
	public virtual void SetLineRenderer()
	{
		lr.SetVertexCount(linePoints.Count);
		for (var i = lineCount; i < linePoints.Count; i++) {
			lr.SetPosition(i, linePoints[i]);
		}
		lineCount = linePoints.Count;
		if (linePoints.Count > 1) {
			cap1.SetVertexCount(2);
			var dt =  0.15f;
			if (GUISettingss.thickTrace == true) {
				dt = 0.3f;
			}
			// Example: first points (0,0,0) and (1,0,0) give di = (-0.15,0,0), so cap1 runs from
			// (-0.15,0,0) to the start.
			var di =  dt * (linePoints[0] - linePoints[1]).normalized;
			cap1.SetPosition(0, linePoints[0] + di);
			cap1.SetPosition(1, linePoints[0]);
			cap2.SetVertexCount(2);
			var df =  dt * (linePoints[linePoints.Count - 1] - linePoints[linePoints.Count - 2]).normalized;
			cap2.SetPosition(0, linePoints[linePoints.Count - 1] + df);
			cap2.SetPosition(1, linePoints[linePoints.Count - 1]);
		}
		else {
			cap1.SetVertexCount(0);
			cap2.SetVertexCount(0);
		}
	}
	
	/// <summary>
	/// Fades the message in over 0.5 s, since the factor 2 maps 0.5 s onto lerp t = 1. After "Game
	/// Over" it waits 1 s, flags a new game and loads "Scores" unless in relax mode; any other
	/// message is held 0.5 s, faded out and forced to alpha 0.
	/// </summary>
	public virtual IEnumerator FadeInMessage()
	{
		var startTime = Time.time;
		while (Time.time - startTime < 0.5f) {
			var a = Mathf.Lerp(0, Path.alfa, (Time.time - startTime) * 2);
			var tempcolor = messageSkin.label.normal.textColor;
			tempcolor.a =  a;
			messageSkin.label.normal.textColor = tempcolor;
			yield return null;
		}
		if (message == LanguageManager.GetText("Game Over")) {
			yield return new WaitForSeconds(1);
			GUISettingss.startNewGame = true;
			if (GUISettingss.relaxMode == false) {
				Application.LoadLevel("Scores");
			}
		}
		else {
			yield return new WaitForSeconds(0.5f);
			startTime = Time.time;
			while (Time.time - startTime < 0.5f) {
				var b = Mathf.Lerp(Path.alfa, 0, (Time.time - startTime) * 2);
				var color = messageSkin.label.normal.textColor;
				color.a =  b;
				messageSkin.label.normal.textColor = color;
				yield return null;
			}
			var tempc2 = messageSkin.label.normal.textColor;
			tempc2.a = 0;
			messageSkin.label.normal.textColor = tempc2;
		}
	}
	
	public virtual void Update()
	{
		// Starts the fade only when the message goes from empty to non-empty, so each new message
		// gets one coroutine.
		if (message != string.Empty && prevMessage == string.Empty) {
			StartCoroutine(FadeInMessage());
		}
		prevMessage = message;
		// Exponential easing truncated to int, e.g. from 200 toward 0 at deltaTime 0.016 the next
		// value is 193.
		fadeCount = (int)Mathf.Lerp(fadeCount, fadeTarget, Time.deltaTime * 2);
		if (Input.GetMouseButtonDown(0)) {
			if (state == 0) {
				message = string.Empty;
				state = 1;
				blipcount = 0;
				// Screen y grows upward, so presses inside the top strip, 60 GUI units scaled to
				// screen pixels, leave the HUD in place.
				if(Input.mousePosition.y < Screen.height - 60 * Screen.width/GUISettingss.widthLimit){
					fadeTarget = 200;
				}
			}
		}
		// In the macOS editor, "n" while waiting skips to the next level as if the curve were
		// passed.
		if (Input.GetKeyDown("n") && Application.platform == RuntimePlatform.OSXEditor && state == 0) {
			state = 3;
			level = level + 1;
			Path.curvesPassed = true;
		}
		else {
			if (Input.GetMouseButton(0)) {
				if (state == 1) {
					Vector3 mousePos;
					if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
						mousePos = Input.GetTouch(0).position;
					}
					else {
						mousePos = Input.mousePosition;
					}
					// ScreenToWorldPoint uses z as distance from the camera, so samples lie on a
					// plane 10 units in front of it.
					mousePos.z =  10;
					var meWCS =  thisCamera.ScreenToWorldPoint(mousePos);
					var distance =  Vector3.Distance(lastPos, meWCS);
					var closestPathPoint= 0;
					// Samples closer than 0.1 units to the last kept one are dropped; `distance`
					// is then reused as the running minimum, starting at 1000.
					if (distance > 0.1f) {
						lastPos = meWCS;
						linePoints.Add(meWCS);
						SetLineRenderer();
						distance = 1000;
						for (var i = 0; i < Path.pathPoints.Count; i++) {
							var ds =  Vector3.Distance(meWCS, Path.pathPoints[i]);
							if (distance > ds) {
								distance = ds;
								closestPathPoint = i;
							}
						}
						lineIndexes.Add(closestPathPoint);
						var repeated= false;
						// The index just added is excluded, so a path point blips only the first
						// time it is ever nearest in this trace.
						for (var i = 0; i < lineIndexes.Count - 1; i++) {
							if (lineIndexes[i] == closestPathPoint)
								repeated = true;
						}
						if (distance < threshold && repeated == false) {
							blipcount++;
							if (Dot.animate) {
								score++;
							}
							if (GetComponent<AudioSource>().isPlaying == false) {
								GetComponent<AudioSource>().clip = blip;
								GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
								// Pitch climbs with the blips, e.g. with 100 path points the 50th
								// blip plays at 1.0.
								GetComponent<AudioSource>().pitch = 0.5f + blipcount *  1f / Path.pathPoints.Count;
								GetComponent<AudioSource>().Play();
							}
						}
						if (lineIndexes.Count == 1) {
							firstIndex = closestPathPoint;
						}
						lastIndex = closestPathPoint;
					}
					// Touching the moving dot, within 0.4 units for the thick trace or 0.27
					// otherwise, ends the trace as state 22 unless in relax mode.
					if (GUISettingss.thickTrace == true) {
						if (Dot.animate) {
							if (Vector3.Distance(dot.position, meWCS) <= 0.4f) {
								if (GUISettingss.relaxMode == false) {
									state = 22;
								}
							}
						}
					}
					else {
						if (Dot.animate) {
							if (Vector3.Distance(dot.position, meWCS) <= 0.27f) {
								if (GUISettingss.relaxMode == false) {
									state = 22;
								}
							}
						}
					}
					// Once there are ten samples the dot starts, placed half the path away from
					// the last nearest index, e.g. with 100 points index 20 gives 70 and 80 gives
					// 30. It runs inverted when the trace heads toward lower indexes, and the
					// sense flips when first and last differ by more than 30.
					if (linePoints.Count > 9) {
						if (Dot.animate == false) {
							fadeTarget = 200;
							if (lastIndex <= Path.pathPoints.Count * 0.5f) {
								Dot.index = (int)(lastIndex + Path.pathPoints.Count * 0.5f);
							}
							else {
								Dot.index = (int)(lastIndex - Path.pathPoints.Count * 0.5f);
							}					
							if (lastIndex > firstIndex) {
								Dot.inverted = false;
							}
							if (lastIndex < firstIndex) {
								Dot.inverted = true;
							}
							if (Mathf.Abs(lastIndex - firstIndex) > 30) {
								Dot.inverted = !Dot.inverted;
							}
							Dot.animate = true;
						}
					}
				}
			}
			if (Input.GetMouseButtonUp(0)) {
				if (state == 1) {
					Dot.animate = false;
					fadeTarget = 0;
					// A trace of under ten samples is discarded without penalty and the round
					// returns to waiting.
					if (linePoints.Count < 10) {
						state = 0;
						linePoints = new List<Vector3>();
						lineIndexes = new List<int>();
						SetLineRenderer();
						return;
					}
					state = 2;
					// `integrate1` sums each sample's distance to its nearest path point,
					// measuring how far the trace strays; `integrate2` sums each path point's
					// distance to its nearest sample, measuring how much of the path was missed.
					integrate1 = 0;
					integrate2 = 0;
					points = new Vector3[linePoints.Count];
					for (var i = 0; i < linePoints.Count; i++) {
						var ds =  1000f;
						for (var j = 0; j < Path.pathPoints.Count; j++) {
							var dt =  Vector3.Distance(linePoints[i], Path.pathPoints[j]);
							if (ds > dt) {
								ds = dt;
								points[i] = Path.pathPoints[j];
							}
						}
						integrate1 = integrate1 + ds;
					}
					points = new Vector3[Path.pathPoints.Count];
					for (var i = 0; i < Path.pathPoints.Count; i++) {
						var ds =  1000f;
						for (var j = 0; j < linePoints.Count; j++) {
							var dt =  Vector3.Distance(linePoints[j], Path.pathPoints[i]);
							if (ds > dt) {
								ds = dt;
								points[i] = linePoints[j];
							}
						}
						integrate2 = integrate2 + ds;
					}
				}
			}
			// Touching the dot costs a life and counts a move for `TrialControl`; losing the last
			// life ends the game.
			if (state == 22) {
				fadeTarget = 0;
				lives--;
				TrialControl.movescounter++;
				GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
				GetComponent<AudioSource>().pitch = 1;
				GetComponent<AudioSource>().PlayOneShot(back);
				if (lives == 0) {
					state = -1;
					message = LanguageManager.GetText("Game Over");
				}
				else {
					state = 3;
					message = LanguageManager.GetText("Kinked");
				}
			}
			else {
				if (state == 2) {
					// Limits scale with the path's point count. Example with 100 points at
					// selectionLevel 1: acceptableError is 15, so either sum above 30 fails, both
					// below 6 is perfect, both below 15 levels up, and anything else is "Try
					// Again".
					var acceptableError= 0f;
					if (GUISettingss.selectionLevel == 0) {
						acceptableError = Path.pathPoints.Count * 0.2f;
					}
					if (GUISettingss.selectionLevel == 1) {
						acceptableError = Path.pathPoints.Count * 0.15f;
					}
					if (GUISettingss.selectionLevel == 2) {
						acceptableError = Path.pathPoints.Count * 0.1f;
					}
					if(integrate1 > 2 * acceptableError || integrate2 > 2 * acceptableError){
						level--;
						lives--;
						TrialControl.movescounter++;
						GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
						GetComponent<AudioSource>().pitch = 1;
						GetComponent<AudioSource>().PlayOneShot(back);
						// Falling below level 0 also ends the game, and the level is clamped back
						// to 0 for display.
						if (lives == 0 || level == -1) {
							state = -1;
							message = LanguageManager.GetText("Game Over");
							if (level == -1) {
								level = 0;
							}
						}
						else {
							state = 3;
							message = LanguageManager.GetText("Level Down");
						}
						Path.curvesFailed = true;
						return;
					}
					else {
						if (integrate1 < Path.pathPoints.Count * 0.06f && integrate2 < Path.pathPoints.Count * 0.06f) {
							message = LanguageManager.GetText("Perfect!");
							GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
							GetComponent<AudioSource>().pitch = 1;
							GetComponent<AudioSource>().PlayOneShot(perfect);
							state = 3;
							level = level + 1;
							// Perfect adds 200 per level, counted after the increment, and
							// restores one life up to a maximum of 3.
							score = score + level * 200;
							Path.curvesPassed = true;
							lives = lives + 1;
							if (lives > 3) {
								lives = 3;
							}
							return;
						}
						else {
							if (integrate1 < acceptableError && integrate2 < acceptableError) {
								message = LanguageManager.GetText("Level Up");
								GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
								GetComponent<AudioSource>().pitch = 1;
								GetComponent<AudioSource>().PlayOneShot(next);
								state = 3;
								level = level + 1;
								// Multiplied by selectionLevel, so a level-up at selectionLevel 0
								// adds no score.
								score = score + level * 100 * (GUISettingss.selectionLevel);
								Path.curvesPassed = true;
								return;
							}
							else {
								// Only runs while no message is showing.
								if (message == string.Empty) {
									message = LanguageManager.GetText("Try Again");
									GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
									GetComponent<AudioSource>().pitch = 1;
									GetComponent<AudioSource>().PlayOneShot(again);
									state = 3;
									score = score - level * 100 * (GUISettingss.selectionLevel);
									if (score < 0) {
										score = 0;
									}
								}
							}
						}
					}
				}
				// Moving to 4 at once keeps this block from running twice; `lineIndexes` is
				// cleared here while `Untrace` empties `linePoints` over the next frames.
				if (state == 3) {
					state = 4;
					StartCoroutine(Untrace());
					lineIndexes = new List<int>();
					SetLineRenderer();
					Path.restart = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Removes points from the end, yielding a frame only while ahead of a one-second schedule
	/// (step i waits while elapsed time is under i/count s), so any length erases in about a
	/// second. `SetLineRenderer` shrinks `lineCount` with the list.
	/// </summary>
	public virtual IEnumerator Untrace()
	{
		var tempC = linePoints.Count;
		var startTime = Time.time;
		for (var i = 0; i < tempC; i++) {
			linePoints.RemoveAt(linePoints.Count - 1);
			SetLineRenderer();
			if (Time.time - startTime < i *  1f / tempC) {
				yield return null;
			}
		}
		linePoints = new List<Vector3>();
	}
	
	public virtual void OnGUI()
	{
		// Scales GUI by Screen.width/widthLimit so layout uses a virtual space widthLimit wide;
		// e.g. a 960×540 screen with widthLimit 1920 scales by 0.5 and heightRestricted is 1080.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width/GUISettingss.widthLimit, 1f * Screen.width/GUISettingss.widthLimit, 1));
		var widthRestricted = GUISettingss.widthLimit;
		var heightRestricted = GUISettingss.widthLimit * Screen.height/Screen.width;
		messageSkin.label.fontSize = 128;
		GUI.skin = messageSkin;
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(widthRestricted * 0.5f - 500, heightRestricted * 0.5f - 300, 1000, 600), message);
		if (message == LanguageManager.GetText("Start")) {
			messageSkin.label.fontSize = 64;
			GUI.Label(new Rect(widthRestricted * 0.5f - 400, heightRestricted * 0.5f + 0, 800, 200), LanguageManager.GetText("Trace the Curve"));
			messageSkin.label.fontSize = 128;
		}
		GUI.skin = scoreSkin;
		scoreSkin.label.normal.textColor = GUINavegation.newColor;
		if (GUISettingss.relaxMode == false) {
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.Label(new Rect(20 - fadeCount, heightRestricted - 60, 400, 100), LanguageManager.GetText("Score") + "  " + score);
			GUI.skin.label.alignment = TextAnchor.UpperRight;
			GUI.Label(new Rect(widthRestricted - 420 + fadeCount * 1.5f, heightRestricted - 60, 400, 100), LanguageManager.GetText("Level") + "  " + level);
		}
		GUI.color = (GUINavegation.newColor);
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		// Lives as circles at offsets -100, -50 and 0: three shows all, two the outer pair, one
		// the middle, zero none.
		if (lives == 3 || lives == 2) {
			GUI.Label(new Rect(widthRestricted * 0.5f - 100, heightRestricted - 50 + fadeCount * 0.5f, 100, 100), circle);
		}
		if (lives == 3 || lives == 1) {
			GUI.Label(new Rect(widthRestricted * 0.5f - 50, heightRestricted - 50 + fadeCount * 0.5f, 100, 100), circle);
		}
		if (lives == 3 || lives == 2) {
			GUI.Label(new Rect(widthRestricted * 0.5f - 00, heightRestricted - 50 + fadeCount * 0.5f, 100, 100), circle);
		}
	}
}
