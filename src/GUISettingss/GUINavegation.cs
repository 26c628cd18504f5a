/*
 * Draws a menu bar with four buttons that load the Game, Settings, Scores and About scenes, and
 * marks the current scene's button as selected. Start seeds the shared static color and counts
 * sessions in the Game scene. Update keeps the skin's text color and font in step with that color
 * and the language setting, and fades the trace outside the Game scene. OnGUI sizes the bar in a
 * fixed virtual width on narrow or mobile screens and shifts it up by the trace fade. SavePrefs
 * writes the settings to PlayerPrefs and is called from the Android back key and from
 * OnApplicationQuit.
 */
using UnityEngine;
using System;

[Serializable]
public class GUINavegation : MonoBehaviour
{
	[NonSerialized]
	public static Color newColor;

	public GUISkin skingrid;
	public Color myColor;
	public Font fontComic;
	public Font fontGothic;
	public float maxwidth;
	public float maxheight;

	public virtual void Start()
	{
		if (Application.loadedLevelName != "Game")
			Cursor.visible = true;

		// Only an instance that finds the color unset seeds it from its own inspector color, and
		// later scenes keep the stored value.
		if (newColor == Color.clear)
			newColor = myColor;

		StartCoroutine(Analytiks.LogEvent("Load Scene"));

		if (Application.loadedLevelName == "Game") 
		{
			Cursor.visible = true;
			Analytiks.session ++;
			Analytiks.totalsessions ++;
		}

		skingrid.button.hover.textColor = Color.white;
		skingrid.button.normal.textColor = myColor;
	}

	public virtual void Update()
	{
		// Quit game on Samsung Gear VR controller back button
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) && GUIAbout.appStore == AppStore.Samsung)
		{
			StartCoroutine(Analytiks.LogEvent("Quit Game"));
			SavePrefs(true);
		}

		// Trace fading
		if (Application.loadedLevelName != "Game")
		{
			Trace.fadeTarget = 0;
			// Moves fadeCount toward 0 each frame, and the int cast truncates: fadeCount 10 at
			// deltaTime 0.02 gives 10 - 10*0.04 = 9.6, stored as 9.
			Trace.fadeCount = (int)Mathf.Lerp(Trace.fadeCount, Trace.fadeTarget, Time.deltaTime * 2f);
		}

		if (newColor != myColor)
		{
			myColor = newColor;
			skingrid.button.normal.textColor = myColor;
		}

		// Language indices below 7 use fontComic, and all others use fontGothic.
		if (GUISettingss.defaultLanguage < 7) // alphabetic languages
			skingrid.font = fontComic;
		else
			skingrid.font = fontGothic;
	}

	public virtual void OnGUI()
	{
		// For the TresDm store the bar is not drawn until the app is unlocked or at least one koin
		// is held.
		if (GUIAbout.appStore == AppStore.TresDm && !GUIAbout.unlocked && GUIAbout.koins < 1)
			return;

		// Cockpit-screne virtual dimensions sizes adjustement
		if (Screen.width < GUISettingss.widthLimit || PlayIntroSound.mobile)
		{
			// Scales uniformly by Screen.width/widthLimit so that layout in widthLimit units fills
			// the screen. An 800x480 screen with a widthLimit of 1000 gives a scale of 0.8 and a
			// maxheight of 600.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
			maxwidth = GUISettingss.widthLimit;
			maxheight = GUISettingss.widthLimit * Screen.height / Screen.width;
		}
		else
		{
			maxwidth = Screen.width;
			maxheight = Screen.height;
		}

		// The bar sits at y = 0 and rises by half the fade count.
		int buttonY = (int)(-Trace.fadeCount * 0.5f);
		
		string gotoGame;
		if (Application.loadedLevelName == "Game")
			gotoGame = LanguageManager.GetText("New Game");
		else
			gotoGame = LanguageManager.GetText("Game");
		
		skingrid.button.normal.textColor = myColor;
		GUI.backgroundColor = myColor;

		GUI.skin = skingrid;
		// Compares the localized text. In Game the button flags a new game, and elsewhere it saves
		// the prefs without quitting before loading Game.
		if (gotoGame == LanguageManager.GetText("New Game")) 
		{
			if (GUI.Button(new Rect(maxwidth/2 - 280, buttonY, 140, 60), gotoGame))
			{
				GUISettingss.startNewGame = true;
				Application.LoadLevel("Game");
			}
		}
		else
		{
			if (GUI.Button(new Rect(maxwidth/2 - 280, buttonY, 140, 60), gotoGame))
			{
				SavePrefs(false);
				Application.LoadLevel("Game");
			}
		}

		if (GUI.Button(new Rect(maxwidth/2 - 140, buttonY, 140, 60), LanguageManager.GetText("Settings")))
			Application.LoadLevel("Settings");
		if (GUI.Button(new Rect(maxwidth/2, buttonY, 140, 60), LanguageManager.GetText("Scores")))
			Application.LoadLevel("Scores");
		if (GUI.Button(new Rect(maxwidth/2 + 140, buttonY, 140, 60), LanguageManager.GetText("About")))
			Application.LoadLevel("About");

		// Draws thin 2-unit boxes as dividers on the edges between buttons.
		GUI.Box(new Rect(maxwidth/2 - 141, buttonY, 2, 60), string.Empty);
		GUI.Box(new Rect(maxwidth/2 - 1, buttonY, 2, 60), string.Empty);
		GUI.Box(new Rect(maxwidth/2 + 139, buttonY, 2, 60), string.Empty);

		// A one-cell grid at index 0 is drawn over the current scene's button so it looks
		// selected, and its return value is ignored.
		if (Application.loadedLevelName == "Settings")
			GUI.SelectionGrid(new Rect(maxwidth/2 - 140, buttonY, 140, 60), 0, new string[] {LanguageManager.GetText("Settings")}, 1);
		if (Application.loadedLevelName == "Scores")
			GUI.SelectionGrid(new Rect(maxwidth/2, buttonY, 140, 60), 0, new string[] {LanguageManager.GetText("Scores")}, 1);
		if (Application.loadedLevelName == "About")
			GUI.SelectionGrid(new Rect(maxwidth/2 + 140, buttonY, 140, 60), 0, new string[] {LanguageManager.GetText("About")}, 1);
	}

	// https://issuetracker.unity3d.com/issues/quitting-the-app-when-escape-key-is-pressed-gets-the-game-into-an-unusable-state
	public virtual void OnApplicationQuit()
	{
		// The quit is cancelled so the event can be logged and the prefs saved, and
		// SavePrefs(true) then calls Application.Quit.
		Application.CancelQuit();
		StartCoroutine(Analytiks.LogEvent("Quit Game"));
		SavePrefs(true);
	}
	
	public virtual void SavePrefs(bool quitting)
	{
		PlayerPrefs.SetInt("TotalSessions", Analytiks.totalsessions);
		PlayerPrefs.SetFloat("VolumeFX", GUISettingss.volumeFX);
		PlayerPrefs.SetFloat("VolumeBG", GUISettingss.volumeBG);
		PlayerPrefs.SetInt("Level", GUISettingss.selectionLevel);
		PlayerPrefs.SetInt("RelaxMode", GUISettingss.relaxMode ? 1: 0);
		PlayerPrefs.SetInt("ThickTrace", GUISettingss.thickTrace ? 1: 0);
		PlayerPrefs.SetInt("Language", GUISettingss.defaultLanguage);
		PlayerPrefs.SetString("LangVersions", GUISettingss.langsVersions);
		PlayerPrefs.SetInt("ScoresList", GUISettingss.scoresList);
		PlayerPrefs.Save();
		if (quitting)
			Application.Quit();
	}
}
