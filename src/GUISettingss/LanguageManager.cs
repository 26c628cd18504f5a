/*
 * Looks up interface text by key in a fixed English table. Most keys equal their text, while
 * identifier keys such as "ScoresInternetToGet" map to whole sentences.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LanguageManager
{
	[NonSerialized]
	public static int loadedLang = 0;

	static Dictionary<string, string> english = new Dictionary<string, string>
	{
		{"Start", "Start"}, {"Trace the Curve", "Trace the Curve"}, {"Game Over", "Game Over"}, {"Kinked", "Kinked"},
		{"Level Down", "Level Down"}, {"Perfect!", "Perfect!"}, {"Level Up", "Level Up"}, {"Try Again", "Try Again"},
		{"Score", "Score"}, {"Level", "Level"}, {"Global", "Global"}, {"Local", "Local"},
		{"Loading Scores", "Loading Scores..."}, {"ScoresInternetToGet", "Could not get the scores: check your Internet connection"},
		{"ScoresInternetToPost", "Could not post your score: check your Internet connection"},
		{"ScoresRegister", "Register at the forum to post your scores"}, {"Your Score", "Your Score:"},
		{"Top100Scores", "Top 100 Scores"}, {"Top10Scores", "Your Top 10 Scores"},
		{"ScoresEnterName", "New high score! Enter your forum user name"}, {"Post", "Post"}, {"Register", "Register"},
		{"New Game", "New Game"}, {"Game", "Game"}, {"Settings", "Settings"}, {"Scores", "Scores"}, {"About", "About"}
	};

	public static string GetText(string key)
	{
		// Indexes the table directly, so an unknown key throws KeyNotFoundException; for example,
		// "Loading Scores" gives "Loading Scores...".
		return english[key];
	}
}
