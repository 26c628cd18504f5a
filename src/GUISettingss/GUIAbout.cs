using UnityEngine;
using System;

public enum AppStore { Samsung, TresDm }

[Serializable]
public class GUIAbout : MonoBehaviour
{
	[NonSerialized]
	public static AppStore appStore;
	[NonSerialized]
	public static bool unlocked = false;
	[NonSerialized]
	public static int koins = 0;
	[NonSerialized]
	public static bool coincharged;
	// Register server: the key's MAC or device id and coins, and the coin charge
	[NonSerialized]
	public static string thepaddress = "http://www.game-host.example/register/checkkey.php";
	[NonSerialized]
	public static string theppaddress = "http://www.game-host.example/register/chargecoin.php";
}
