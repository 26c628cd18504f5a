/*
 * Charges a coin from `GUIAbout.koins` once per scene load when `Trace` reports a move through the
 * static `movescounter`. Update reacts only when the counter changes: with no unlock and no coins
 * it resets and loads "About" after 3 s; on the first move with coins left and none charged yet it
 * runs `checkPPPRegister`. That coroutine posts the stored key, parses an identifier and coin
 * count from the reply, matches the identifier against this machine's MAC addresses or device id,
 * and on a match with coins left posts again and lowers the local count by one.
 */
using UnityEngine;
using System.Collections;

public class TrialControl : MonoBehaviour
{
	public AudioClip koin;
	[System.NonSerialized]
	public static int movescounter;
	private int prevmovcount;
	
	public virtual void Start()
	{
		GUIAbout.coincharged = false;
		movescounter = 0;
		prevmovcount = 0;
	}
	
	public virtual void Update()
	{
		// Comparing with `prevmovcount` makes each change act once, not every frame.
		if (movescounter > 0 && prevmovcount != movescounter) {
			if (GUIAbout.unlocked == false && GUIAbout.koins <= 0) {
				movescounter = 0;
				GUISettingss.startNewGame = true;
				StartCoroutine(DelayedStop());
			}
			else {
				if (GUIAbout.coincharged == false && GUIAbout.koins > 0 && movescounter == 1) {
					StartCoroutine(checkPPPRegister());
				}
			}
		}
		prevmovcount = movescounter;
	}
	
	public virtual IEnumerator DelayedStop()
	{
		yield return new WaitForSeconds(3);
		Application.LoadLevel("About");
	}
	
	public virtual IEnumerator checkPPPRegister()
	{
		var tempkoins= 0;
		var theresult =  string.Empty;
		var myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("Key", PlayerPrefs.GetString("KeyCode", string.Empty));
		var macaddress_post = new WWW(GUIAbout.thepaddress, myform);
		yield return macaddress_post;
		if (!string.IsNullOrEmpty(macaddress_post.error)) {
			theresult = "Error";
		}
		else {
			theresult = macaddress_post.text;
			if (theresult != null && theresult != string.Empty) {
				// Drops each "<br", splits on '>' and reads field 1 as the identifier and field 2
				// as the coin count; int.Parse throws on a non-numeric field.
				theresult = theresult.Replace("<br", string.Empty);
				var lines = theresult.Split(">"[0]);
				theresult = lines[1];
				tempkoins = int.Parse(lines[2]);
			}
		}
		// A null reply text is retried once after 2 s.
		if (theresult == null) {
			yield return new WaitForSeconds(2);
			macaddress_post = new WWW(GUIAbout.thepaddress, myform);
			yield return macaddress_post;
			if (!string.IsNullOrEmpty(macaddress_post.error)) {
				theresult = "Error";
			}
			else {
				theresult = macaddress_post.text;
				if (theresult != null && theresult != string.Empty) {
					theresult = theresult.Replace("<br", string.Empty);
					var lines = theresult.Split(">"[0]);
					theresult = lines[1];
					tempkoins = int.Parse(lines[2]);
				}
			}
		}
		if (theresult == "Error"){
			GUIAbout.koins = 0;
		}
		string[] themacaddress= null;
		// On mobile the array holds one null entry, so only a reply equal to the device id can
		// match.
		if (PlayIntroSound.mobile == true) {
			themacaddress = new string[1];
		}
		else {
			themacaddress = MacFinder.GetMacAddress();
		}
		if (Containss(themacaddress, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier) {
			if (tempkoins < 1) {
				GUIAbout.koins = 0;
			}
			else {
				myform = new WWWForm();
				myform.AddField("id", "null");
				myform.AddField("Key", PlayIntroSound.thecode);
				macaddress_post = new WWW(GUIAbout.theppaddress, myform);
				yield return macaddress_post;
				if (string.IsNullOrEmpty(macaddress_post.error)) {
					GUIAbout.koins = tempkoins - 1;
					GUIAbout.coincharged = true;
					GetComponent<AudioSource>().clip = koin;
					GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					GetComponent<AudioSource>().Play();
				}
			}
		}
	}
	
	/// <summary>
	/// Linear scan returning true if any element equals `palabra`.
	/// </summary>
	public virtual bool Containss(string[] arreglo, string palabra)
	{
		var resultado= false;
		for (var i = 0; i < arreglo.Length; i++) {
			if (arreglo[i] == palabra) {
				resultado = true;
			}
		}
		return resultado;
	}
	
	public virtual void Main()
	{
	}
}
