/*
 * Shows the end-of-game score screen with two tabs: a global list downloaded from a web server and
 * a local top ten kept in PlayerPrefs. Start takes the run's score from Trace.score, merges it
 * into the local list unless Trace.localPosted is already set, and starts getScores. getScores
 * splits the downloaded text into three column strings that OnGUI draws every frame. When the
 * score beats the lowest global entry and the player may post, OnGUI shows a name field whose Post
 * button runs postScore, which checks the name, submits a hashed score and reloads the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityScript.Lang;

/// <summary>
/// Unity component; Start fills the lists, the coroutines fill the global columns and OnGUI reads
/// both.
/// </summary>
[Serializable]
public class GUIScores : MonoBehaviour
{
	/// <summary>
	/// Appended to the name and score before hashing in postScore, so the server can check the
	/// hash.
	/// </summary>
	private string secretKey = "YOUR_SECRET_KEY";
	/// <summary>
	/// Ends with a query separator because postScore appends name, score and hash parameters
	/// directly.
	/// </summary>
	private string addScoreUrl = "http://www.game-host.example/Kink/addscore.php?";
	private string highscoreUrl = "http://www.game-host.example/Kink/display.php";
	private string validateUrl = "http://www.game-host.example/forum/validuser.php?";

	private string puntajes;
	private Vector2 scrollViewVector = Vector2.zero;	
	private int linecount = 3;
	/// <summary>
	/// Score on the last line of the downloaded list; posting is offered only when FinalScore is
	/// above it. It must be above zero, so the starting 10 only matters until a download succeeds.
	/// </summary>
	private int lastscore = 10;
	private int secondscore = 20;
	private string[] ScoresList = new string[]{LanguageManager.GetText("Global"),LanguageManager.GetText("Local")};
	private List<int> pscores;
	private List<string> dscores;
    public GUISkin skinleft, skinright, skinrest, skingrid;
	
	[NonSerialized]
	public static bool posted = false;

	[NonSerialized]
	public static int FinalScore = 0;
	
	private string[] lines = new string[]{string.Empty};
	private string[] words = new string[]{string.Empty};
	private string errormsg = string.Empty;
	private string numberlist = string.Empty;
	private string playerlist = string.Empty;
	private string scorelist = string.Empty;
	private int toplist;
    private int heightlist;
	private float textscroll = 0f;

	// Use this for initialization
	public virtual void Start ()
	{
		FinalScore = Trace.score;
		StartCoroutine(getScores());
		skinrest.label.normal.textColor = GUINavegation.newColor;
        skinrest.button.normal.textColor = Color.white;
        skinrest.button.hover.textColor = GUINavegation.newColor;
		skingrid.button.normal.textColor = GUINavegation.newColor;
        skinrest.textField.normal.textColor = GUINavegation.newColor;
        skinrest.textField.hover.textColor = Color.white;
        skinrest.textField.active.textColor = GUINavegation.newColor;
        skinrest.textField.onNormal.textColor = GUINavegation.newColor;
        skinrest.textField.onHover.textColor = Color.white;
        skinrest.textField.onActive.textColor = GUINavegation.newColor;
		
		pscores = new List<int>();
		pscores.Add(PlayerPrefs.GetInt("MyScore0",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore1",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore2",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore3",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore4",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore5",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore6",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore7",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore8",0));
		pscores.Add(PlayerPrefs.GetInt("MyScore9",0));
		
		dscores = new List<string>();
		dscores.Add(PlayerPrefs.GetString("DateScore0","--/--/----"));
		dscores.Add(PlayerPrefs.GetString("DateScore1","--/--/----"));
		dscores.Add(PlayerPrefs.GetString("DateScore2","--/--/----"));
		dscores.Add(PlayerPrefs.GetString("DateScore3","--/--/----"));
		dscores.Add(PlayerPrefs.GetString("DateScore4","--/--/----"));
		dscores.Add(PlayerPrefs.GetString("DateScore5","--/--/----"));
		dscores.Add(PlayerPrefs.GetString("DateScore6","--/--/----"));
		dscores.Add(PlayerPrefs.GetString("DateScore7","--/--/----"));
		dscores.Add(PlayerPrefs.GetString("DateScore8","--/--/----"));
		dscores.Add(PlayerPrefs.GetString("DateScore9","--/--/----"));
		
		// The local list is stored in ascending order, so slot 0 holds the lowest score and is the
		// one a new score replaces.
		if(FinalScore > pscores[0]  && GUISettingss.startNewGame && !Trace.localPosted){
			pscores[0] = FinalScore;
			// Takes the first ten characters of the current culture's default date-time text, so
			// the date layout follows the device culture.
			string currentdate = DateTime.Now.ToString().Substring(0, 10);
        	dscores[0] = currentdate;
			// Moves the new entry from slot 0 to its sorted place, with its date, before all ten
			// slots are written back.
			sortScoreArrays(pscores, dscores);
			
			PlayerPrefs.SetInt("MyScore0",pscores[0]);
			PlayerPrefs.SetInt("MyScore1",pscores[1]);
			PlayerPrefs.SetInt("MyScore2",pscores[2]);
			PlayerPrefs.SetInt("MyScore3",pscores[3]);
			PlayerPrefs.SetInt("MyScore4",pscores[4]);
			PlayerPrefs.SetInt("MyScore5",pscores[5]);
			PlayerPrefs.SetInt("MyScore6",pscores[6]);
			PlayerPrefs.SetInt("MyScore7",pscores[7]);
			PlayerPrefs.SetInt("MyScore8",pscores[8]);	
			PlayerPrefs.SetInt("MyScore9",pscores[9]);
			
			PlayerPrefs.SetString("DateScore0",dscores[0]);
			PlayerPrefs.SetString("DateScore1",dscores[1]);
			PlayerPrefs.SetString("DateScore2",dscores[2]);
			PlayerPrefs.SetString("DateScore3",dscores[3]);
			PlayerPrefs.SetString("DateScore4",dscores[4]);
			PlayerPrefs.SetString("DateScore5",dscores[5]);
			PlayerPrefs.SetString("DateScore6",dscores[6]);
			PlayerPrefs.SetString("DateScore7",dscores[7]);
			PlayerPrefs.SetString("DateScore8",dscores[8]);	
			PlayerPrefs.SetString("DateScore9",dscores[9]);
			PlayerPrefs.Save();
			
			// Stops the same run from being added again when the screen is reopened.
			Trace.localPosted = true;
		}
	}
	
	/// <summary>
	/// Sinks slot 0 into an ascending list by swapping it with each smaller value from the top
	/// down. For example, with 50 in slot 0 and 10, 20, 30, 40, 60 after it, 40, 30, 20 and 10 are
	/// swapped in turn. The list ends as 10, 20, 30, 40, 50, 60. Dates are swapped alongside so
	/// each stays with its score. This needs slots 1 to 9 to be in order already.
	/// </summary>
	public virtual void sortScoreArrays(List<int> pscores, List<string> dscores){
		for(var x=9;x>0;x--){
			if(pscores[x]<pscores[0]){
				var swap = pscores[x];
				pscores[x] = pscores[0];
				pscores[0] = swap;
			
				var swap2 = dscores[x];
				dscores[x] = dscores[0];
				dscores[0] = swap2;
			}
		}
	}

	public virtual IEnumerator postScore(int score)
	{
		// The name is first sent as a form POST to the validation URL; the score is sent only if
		// the server replies "EXISTS".
		WWWForm form = new WWWForm();      
		form.AddField("forum_user", GUISettingss.username);

		WWW valid = new WWW(validateUrl, form); 
		yield return valid; 
		
		if(string.IsNullOrEmpty(valid.error) && (valid.text == "EXISTS")){
			// The server can recompute this digest from the name, score and key to tell a genuine
			// submission from an edited URL.
			string hash = Md5.Md5Sum(GUISettingss.username + score + secretKey);
			string highscore_url = addScoreUrl + "name=" + WWW.EscapeURL(GUISettingss.username) + "&score=" + score + "&hash=" + hash;
	
			WWW hs_post = new WWW(highscore_url);
	
			yield return hs_post;
	
			if (string.IsNullOrEmpty(hs_post.error) == false) errormsg = LanguageManager.GetText("ScoresInternetToPost");
			else{
				posted = true;
				PlayerPrefs.SetString("Username", GUISettingss.username);
				// Waits one second before reloading the list so the new entry has time to appear;
				// any other reply leaves errormsg unchanged.
				yield return new WaitForSeconds(1);
				StartCoroutine(getScores());
			}
		}else{
			if (string.IsNullOrEmpty(valid.error) == false) errormsg = LanguageManager.GetText("ScoresInternetToPost");
			if(valid.text == "CLEAR") errormsg = LanguageManager.GetText("ScoresRegister");
		}
	}

	public virtual IEnumerator getScores()
	{
		errormsg = LanguageManager.GetText("Loading Scores");
		WWW hs_get = new WWW(highscoreUrl);
		yield return hs_get;
		
		if (string.IsNullOrEmpty(hs_get.error) == false){
			errormsg = LanguageManager.GetText("ScoresInternetToGet");
			yield break;
		}else{
			puntajes = hs_get.text;
			// The text is expected to end with a newline, so the final split element is empty and
			// linecount counts only real entries.
			lines = puntajes.Split('\n');
			linecount = lines.Length - 1;
			// The last real entry's final space-separated token is its score.
			var linesplit = lines[linecount - 1].Split(' ');
			var lineelements = linesplit.Length - 1;
			lastscore = UnityBuiltins.parseInt(linesplit[lineelements]);
			if(lines.Length > 9) secondscore = UnityBuiltins.parseInt(lines[9].Split(' ')[lines[9].Split(' ').Length - 1]);
			if(lines.Length > 1){
				errormsg = string.Empty;
				numberlist = string.Empty;
				playerlist = string.Empty;
				scorelist = string.Empty;
				for(var linea=0;linea<lines.Length-1;linea++){
					linesplit = lines[linea].Split(' ');
					numberlist += "\n\n" + linesplit[0];
					// Takes the text between the first token and the last token, both surrounding
					// spaces included. For "1 Bob Smith 1200", the start is 1 and the length is
					// 16-4-1=11, giving " Bob Smith ". The next line trims its trailing space.
					playerlist += "\n\n" + lines[linea].Substring(linesplit[0].Length, lines[linea].Length - linesplit[linesplit.Length - 1].Length - linesplit[0].Length );
					playerlist = playerlist.Substring(0, playerlist.Length - 1);
					// Formats the score with group separators, e.g. 1200 as "1,200" in cultures
					// that use commas.
					scorelist += "\n\n" + String.Format("{0:n0}",UnityBuiltins.parseInt(linesplit[linesplit.Length - 1]));
				}
				// Removes one of the two leading newlines from each column so the three columns
				// start on the same row.
				numberlist = numberlist.Substring(1);
				playerlist = playerlist.Substring(1);
				scorelist = scorelist.Substring(1);
			}else yield break;
		}
	}
	
	public virtual void OnGUI()
	{
		// Rebuilt every frame so the tab captions follow a language change.
		ScoresList = new string[]{LanguageManager.GetText("Global"),LanguageManager.GetText("Local")};
		
		float ResX = Screen.width;
		float ResY = Screen.height;
		if(Screen.width < GUISettingss.widthLimit || PlayIntroSound.mobile){
            // On narrow or mobile screens the GUI is scaled uniformly, and ResX/ResY become the
            // unscaled size. For example, with a limit of 1000 and a 500x300 screen, the scale is
            // 0.5 and layout uses 1000x600.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1.0f*Screen.width/GUISettingss.widthLimit, 1.0f*Screen.width/GUISettingss.widthLimit, 1));
            ResX = GUISettingss.widthLimit;
			ResY = GUISettingss.widthLimit*Screen.height/Screen.width;
		}
		GUI.skin = skinrest;
		GUI.skin.label.fontSize = 20;
		GUI.backgroundColor = GUINavegation.newColor;
		
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		
		if(GUISettingss.scoresList == 0){
			if(!posted && FinalScore > 0 && FinalScore > lastscore && lastscore > 0 && GUISettingss.startNewGame){
				if(GUIAbout.unlocked || GUIAbout.koins > 0){
					// Language index 10 puts the score before the label text; the same branch
					// repeats for each score label below.
					if(LanguageManager.loadedLang != 10) GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 260, 400 , 40), LanguageManager.GetText("Your Score") + " " + FinalScore);
					else GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 260, 400 , 40), FinalScore + " " + LanguageManager.GetText("Your Score"));
				}else{
					if(LanguageManager.loadedLang != 10) GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 290, 400 , 40), LanguageManager.GetText("Your Score") + " " + FinalScore);
					else GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 290, 400 , 40), FinalScore + " " + LanguageManager.GetText("Your Score"));
					GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 260, 400 , 40), LanguageManager.GetText("Top100Scores"));
				}
			}else{
				if(LanguageManager.loadedLang != 10) GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 290, 400 , 40), LanguageManager.GetText("Your Score") + " " + FinalScore);
				else GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 290, 400 , 40), FinalScore + " " + LanguageManager.GetText("Your Score"));
				GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 260, 400 , 40), LanguageManager.GetText("Top100Scores"));
			}
		}else{
			if(LanguageManager.loadedLang != 10)  GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 290, 400 , 40), LanguageManager.GetText("Your Score") + " " + FinalScore);
			else GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 290, 400 , 40), FinalScore + " " + LanguageManager.GetText("Your Score"));
			GUI.Label(new Rect(ResX/2 - 200, ResY/2 - 180, 400 , 40), LanguageManager.GetText("Top10Scores"));
		}
		GUI.Label(new Rect(ResX/2 - 400, ResY - 120, 800 , 60), errormsg);
		GUI.skin.label.alignment = TextAnchor.UpperLeft;

		// Same eligibility test as the header; it must match so the name entry and the shorter
		// list appear together.
		if(!posted && FinalScore > 0 && FinalScore > lastscore && lastscore > 0 && GUISettingss.startNewGame){
			if(GUIAbout.unlocked || GUIAbout.koins > 0){
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.skin.verticalScrollbarThumb.fixedHeight = 40;
				// Forces the global tab while the name entry is shown.
				GUISettingss.scoresList = 0;
				GUI.Label(new Rect(ResX/2 - 300, ResY/2 - 230, 600 , 80), LanguageManager.GetText("ScoresEnterName"));
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUISettingss.username = GUI.TextField(new Rect(ResX/2 - 260, ResY/2 - 160, 260, 60), GUISettingss.username);
				if(GUISettingss.username.Length > 25) GUISettingss.username = GUISettingss.username.Substring(0,25);
				// The button is always drawn, but a click only posts when the name is neither
				// empty nor the "Username" placeholder.
				if(GUI.Button(new Rect(ResX/2 + 10, ResY/2 - 160, 120, 60), LanguageManager.GetText("Post")) && GUISettingss.username != "Username" && GUISettingss.username != string.Empty) StartCoroutine(postScore(FinalScore));
				if(GUI.Button(new Rect(ResX/2 + 140, ResY/2 - 160, 120, 60), LanguageManager.GetText("Register"))) Application.OpenURL("http://www.game-host.example/Forums/register.html");
				// Moves the list down and shortens it to leave room for the name entry above it.
				toplist = 80;				
				heightlist = 300;
			}else{
				toplist = 220;
				heightlist = 463;
				GUI.skin.verticalScrollbarThumb.fixedHeight = 0;
			}
		}else{
			toplist = 220;
			heightlist = 463;
			GUI.skin.verticalScrollbarThumb.fixedHeight = 0;
		}
		GUI.skin.label.fontSize = 16;
		GUI.skin.label.wordWrap = false;
		
		
		if(GUISettingss.scoresList == 0){
			// Content height grows with linecount so every downloaded entry can be scrolled into
			// view.
			scrollViewVector = GUI.BeginScrollView(new Rect(ResX/2-214, ResY/2 - toplist, 480, heightlist), scrollViewVector, new Rect(0, 0, 400, linecount*44 + 10));
			GUI.Label(new Rect(0,0,100,linecount*47), numberlist);
			GUI.Label(new Rect(0,0,260,linecount*47), playerlist);
			GUI.skin.label.alignment = TextAnchor.UpperRight;
			// The three labels share one origin and form columns through their widths and
			// alignment, so each list needs the same number of lines.
			GUI.Label(new Rect(0,0,398,linecount*47), scorelist);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.EndScrollView();
		}else{
			const string spaces = "                 ";
			int centevar = 360;
			// The local list is stored ascending, so slot 9 is shown as rank 1. Padding shrinks by
			// two spaces per digit: a 3-digit score takes 14-6=8 spaces.
			GUI.Label(new Rect(ResX/2 - 164, ResY/2 - 480 + centevar , 400, 40), "1.           " + dscores[9] 
			+ "        " + spaces.Substring(1, 14 -(pscores[9].ToString().Length*2) ) + pscores[9]);
			GUI.Label(new Rect(ResX/2 - 164, ResY/2 - 450 + centevar , 400, 40), "2.           " + dscores[8] 
			+ "        " + spaces.Substring(1, 14 -(pscores[8].ToString().Length*2) ) + pscores[8]);
			GUI.Label(new Rect(ResX/2 - 164, ResY/2 - 420 + centevar , 400, 40), "3.           " + dscores[7] 
			+ "        " + spaces.Substring(1, 14 -(pscores[7].ToString().Length*2) ) + pscores[7]);
			GUI.Label(new Rect(ResX/2 - 164, ResY/2 - 390 + centevar , 400, 40), "4.           " + dscores[6] 
			+ "        " + spaces.Substring(1, 14 -(pscores[6].ToString().Length*2) ) + pscores[6]);
			GUI.Label(new Rect(ResX/2 - 164, ResY/2 - 360 + centevar , 400, 40), "5.           " + dscores[5] 
			+ "        " + spaces.Substring(1, 14 -(pscores[5].ToString().Length*2) ) + pscores[5]);
			GUI.Label(new Rect(ResX/2 - 164, ResY/2 - 330 + centevar , 400, 40), "6.           " + dscores[4] 
			+ "        " + spaces.Substring(1, 14 -(pscores[4].ToString().Length*2) ) + pscores[4]);
			GUI.Label(new Rect(ResX/2 - 164, ResY/2 - 300 + centevar , 400, 40), "7.           " + dscores[3] 
			+ "        " + spaces.Substring(1, 14 -(pscores[3].ToString().Length*2) ) + pscores[3]);
			GUI.Label(new Rect(ResX/2 - 164, ResY/2 - 270 + centevar , 400, 40), "8.           " + dscores[2] 
			+ "        " + spaces.Substring(1, 14 -(pscores[2].ToString().Length*2) ) + pscores[2]);
			GUI.Label(new Rect(ResX/2 - 164, ResY/2 - 240 + centevar , 400, 40), "9.           " + dscores[1] 
			+ "        " + spaces.Substring(1, 14 -(pscores[1].ToString().Length*2) ) + pscores[1]);
			// Uses 13 instead of 14 to make up for the extra character in "10.".
			GUI.Label(new Rect(ResX/2 - 164, ResY/2 - 210 + centevar , 400, 40), "10.          " + dscores[0] 
			+ "        " + spaces.Substring(1, 13 -(pscores[0].ToString().Length*2) ) + pscores[0]);
		}
		
		// Two one-button grids act as one toggle. The first highlights only at 0 and returns 0 on
		// click. The second is passed scoresList-1 and adds 1 back, so at 0 it gets -1, shows no
		// highlight and returns 0. A click on it sets 1.
		GUISettingss.scoresList = GUI.SelectionGrid(new Rect(ResX/2 - 120, ResY - 60, 120, 60),GUISettingss.scoresList, new string[]{ScoresList[0]}, 1);
        GUISettingss.scoresList = 1 + GUI.SelectionGrid(new Rect(ResX/2, ResY - 60, 120, 60),GUISettingss.scoresList - 1, new string[]{ScoresList[1]}, 1);
		
		// The skin is an asset reference, so these settings persist beyond this call; wordWrap is
		// turned back on after being turned off for the lists.
		GUI.skin.label.fontSize = 16;
		GUI.skin.label.wordWrap = true;
	}
}
