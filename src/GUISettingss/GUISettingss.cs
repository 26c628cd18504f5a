/*
 * Holds the game's settings as static fields shared across scenes, each read once from PlayerPrefs
 * when the class is first used, with a default if the key is missing. Flags are stored as ints.
 */
using UnityEngine;
using System;

[Serializable]
public class GUISettingss : MonoBehaviour
{
	// Virtual width that the screens are laid out in
	[NonSerialized]
	public static float widthLimit = 1024;
	[NonSerialized]
	public static bool startNewGame = true;
	[NonSerialized]
	public static float volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1);
	[NonSerialized]
	public static float volumeBG = PlayerPrefs.GetFloat("VolumeBG", 1);
	[NonSerialized]
	public static int selectionLevel = PlayerPrefs.GetInt("Level", 1);
	/// <summary>
	/// Only a stored 1 gives true, so a missing key or any other value means false.
	/// </summary>
	[NonSerialized]
	public static bool relaxMode = PlayerPrefs.GetInt("RelaxMode", 0) == 1;
	[NonSerialized]
	public static bool thickTrace = PlayerPrefs.GetInt("ThickTrace", 0) == 1;
	[NonSerialized]
	public static int defaultLanguage = PlayerPrefs.GetInt("Language", 0);
	[NonSerialized]
	public static string langsVersions = PlayerPrefs.GetString("LangVersions", string.Empty);
	[NonSerialized]
	public static int scoresList = PlayerPrefs.GetInt("ScoresList", 0);
	[NonSerialized]
	public static string username = PlayerPrefs.GetString("Username", "Username");
}
