using UnityEngine;
using System;

[Serializable]
public class PlayIntroSound : MonoBehaviour
{
	[NonSerialized]
	public static bool mobile = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	// The registered key that a coin is charged to
	[NonSerialized]
	public static string thecode = PlayerPrefs.GetString("KeyCode", string.Empty);
}
