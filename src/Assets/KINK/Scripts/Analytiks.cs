/*
 * Sends gameplay analytics to a remote stats service through Unity coroutines. Start picks a
 * per-platform logs folder and path separator, creates the folder, loads the stored run count from
 * PlayerPrefs, then launches LogEvent("Start Game") and reportDevice. reportDevice gathers device
 * and OS details into a query string and issues one GET request. LogEvent issues one GET per named
 * event, and an "End Session" event raises the stored run count after its request returns. State
 * lives in static fields, so every instance and every caller of the static coroutines share it.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System;

[System.Serializable]
public partial class Analytiks : MonoBehaviour
{

	
	[System.NonSerialized]
	public static int totalsessions= 0;
	[System.NonSerialized]
	public static int runs= 0;
	[System.NonSerialized]
	public static int session= 1;
	[System.NonSerialized]
	public static string gameName= "Kink";
	[System.NonSerialized]
	public static string logDate;
	[System.NonSerialized]
	public static string timeZone;
	[System.NonSerialized]
	public static string logspath;
	[System.NonSerialized]
	public static string separator;


	
	public void Start ()
	{
		

		
		// Default separator; only the Windows player branch replaces it. On platforms that match
		// no branch below, logspath keeps whatever value it already held.
		separator = "/";
		if(	Application.platform == RuntimePlatform.OSXPlayer)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs";
			if(!Directory.Exists(logspath))
				Directory.CreateDirectory(logspath);
		}
		
		if(	Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs";
			if(!Directory.Exists(logspath))
				Directory.CreateDirectory(logspath);
		}
		
		if(	Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Path.Combine joins only the base folder; the rest of the path is appended with
			// forward slashes.
			logspath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library/Caches") +"/"+gameName+"/Logs";
			if(!Directory.Exists(logspath))
				Directory.CreateDirectory(logspath);
		}
		
		if(	Application.platform == RuntimePlatform.Android)
		{
			logspath = Application.persistentDataPath+"/Logs";
			if(!Directory.Exists(logspath))
				Directory.CreateDirectory(logspath);
		}
		
		if(	Application.platform == RuntimePlatform.WindowsPlayer)
		{
			// Application.dataPath uses forward slashes, so they are swapped to keep the whole
			// path in one style, e.g. C:/Game/Game_Data becomes C:\Game\Game_Data\Logs.
			String p = Application.dataPath;
			p = p.Replace ("/","\\");
			logspath = p + "\\Logs";
			separator = "\\";
			// There is no Exists check here because Directory.CreateDirectory does nothing when
			// the folder already exists.
			Directory.CreateDirectory(logspath);
		}
		
		if(	Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs";
			if(!Directory.Exists(logspath))
				Directory.CreateDirectory(logspath);
		}

		// Defaults to 0 on first launch, when the key has never been written.
		runs = PlayerPrefs.GetInt("Runs",0);
		// Both coroutines belong to this component and stop if its GameObject is destroyed or
		// deactivated.
		StartCoroutine(LogEvent("Start Game"));

		StartCoroutine(reportDevice());
		
	}
	



	/// <summary>
	/// The three strings stay empty on platforms other than Android and iOS, so those fields are
	/// sent with no value.
	/// </summary>
	public static IEnumerator reportDevice() {


		string apilevel ="";
		string devicemodel ="";
		string devicemodelv ="";

		
		if(Application.platform == RuntimePlatform.Android)
		{
			apilevel = SystemInfo.operatingSystem;
			int dex = apilevel.IndexOf("Android");
			int dex2 = apilevel.IndexOf("API-");
			if(dex!= -1 && dex2!= -1)
			{
				
				// Keeps the text from "Android" up to just before "API-", e.g. "Android OS 4.4.2 /
				// API-19" gives "Android OS 4.4.2 / ". If either marker is missing, the full
				// operatingSystem string is sent.
				apilevel = apilevel.Substring(dex, dex2 - dex);
			}
			
			
		}
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			
			string mod = SystemInfo.deviceModel;
			
			// Maps hardware identifiers to readable names. Any identifier not listed becomes
			// "UnknownIOS".
			if(mod == "iPhone3,1")
				mod = "iPhone4";
			else if(mod == "iPhone3,2")
				mod = "iPhone4";
			else if(mod == "iPhone3,3")
				mod = "iPhone4";
			else if(mod == "iPhone4,1")
				mod = "iPhone4S";
			else if(mod == "iPhone5,1")
				mod = "iPhone5";
			else if(mod == "iPhone5,2")
				mod = "iPhone5";
			else if(mod == "iPhone5,3")
				mod = "iPhone5C";
			else if(mod == "iPhone5,4")
				mod = "iPhone5C";
			else if(mod == "iPhone6,1")
				mod = "iPhone5S";
			else if(mod == "iPhone6,2")
				mod = "iPhone5S";
			else if(mod == "iPhone7,1")
				mod = "iPhone6+";
			else if(mod == "iPhone7,2")
				mod = "iPhone6";
			
			else if(mod == "iPod3,1")
				mod = "iPodTouch3G";
			else if(mod == "iPod4,1")
				mod = "iPodTouch4G";
			else if(mod == "iPod5,1")
				mod = "iPodTouch5G";
			
			else if(mod == "iPad1,1")
				mod = "iPad";
			else if(mod == "iPad2,1")
				mod = "iPad2";
			else if(mod == "iPad2,2")
				mod = "iPad2";
			else if(mod == "iPad2,3")
				mod = "iPad2";
			else if(mod == "iPad2,4")
				mod = "iPad2";
			else if(mod == "iPad2,5")
				mod = "iPadMini1";
			else if(mod == "iPad2,6")
				mod = "iPadMini1";
			else if(mod == "iPad2,7")
				mod = "iPadMini1";
			else if(mod == "iPad3,1")
				mod = "iPad3";
			else if(mod == "iPad3,2")
				mod = "iPad3";
			else if(mod == "iPad3,3")
				mod = "iPad3";
			else if(mod == "iPad3,4")
				mod = "iPad4";
			else if(mod == "iPad3,5")
				mod = "iPad4";
			else if(mod == "iPad3,6")
				mod = "iPad4";
			else if(mod == "iPad4,1")
				mod = "iPadAir1";
			else if(mod == "iPad4,2")
				mod = "iPadAir2";
			else if(mod == "iPad4,3")
				mod = "iPadAir3";
			else if(mod == "iPad4,4")
				mod = "iPadMini2";
			else if(mod == "iPad4,5")
				mod = "iPadMini2";
			else if(mod == "iPad4,6")
				mod = "iPadMini2";
			else if(mod == "iPad4,7")
				mod = "iPadMini3";
			else if(mod == "iPad4,8")
				mod = "iPadMini3";
			else if(mod == "iPad4,9")
				mod = "iPadMini3";
			
			else mod = "UnknownIOS";
			
			
			
			// The markers are tried in order, and each match keeps a fixed number of characters
			// from its start: 10, 8 or 7. For "iOS 8.1.2" the last case gives "iOS 8.1". If no
			// marker is found, the full string is kept.
			apilevel = SystemInfo.operatingSystem;
			int dex = apilevel.IndexOf("iPhone OS");
			if(dex!= -1)
			{
				
				apilevel = apilevel.Substring(dex, 10);
			}
			else
			{
				dex = apilevel.IndexOf("iPad OS");
				if(dex!= -1)
				{
					
					apilevel = apilevel.Substring(dex, 8);
				}
				else
				{
					dex = apilevel.IndexOf("iOS");
					if(dex!= -1)
					{
						
						apilevel = apilevel.Substring(dex, 7);
					}
				}
			}
			
			
			
			
			// Both model fields get the mapped name, while the raw identifier still goes out as
			// DeviceModel.
			devicemodel = mod;
			devicemodelv = mod;
		}
		
		WWW myWWW;
		
		string[] d = StampDate();
		
		// Writes the shared statics as a side effect, before any request is made.
		logDate = d[1]+"/"+d[0]+"/"+d[2];
		// Joins StampDate parts 3 to 5 with slashes; LogEvent joins the same parts with colons as
		// the hour.
		timeZone = d[3]+'/'+d[4]+"/"+d[5];
		
		string myDeviceString = "DeviceModel="+SystemInfo.deviceModel;
		myDeviceString += "&apilevel="+apilevel;
		myDeviceString += "&devicemodel="+devicemodel;
		myDeviceString += "&devicemodelverbose="+devicemodelv;
		myDeviceString += "&cpucount="+SystemInfo.processorCount;
		myDeviceString += "&cpuName="+SystemInfo.processorType;
		myDeviceString += "&language="+Application.systemLanguage;
		myDeviceString += "&nativeWidth="+Screen.currentResolution.width;
		myDeviceString += "&nativeHeight="+Screen.currentResolution.height;
		myDeviceString += "&nativeRate="+Screen.currentResolution.refreshRate;
		
		// Waits one frame before the request is built and sent.
		yield return 0;
		
		
		var headers = new Hashtable();
		headers.Add("Content-Type", "application/x-www-form-urlencoded");
		headers.Add("API_TOKEN", "YOUR_API_TOKEN");
		
		
		// Null post data together with a header table makes this a GET request that carries the
		// device fields in the query string.
		myWWW = new WWW("http://www.stats-host.example/api/analytics/device?"+myDeviceString, null, headers);
		// Waits until the request finishes; the response and any error are not read.
		yield return myWWW;
	}
	
	/// <summary>
	/// Event can be any label; "End Session" is the only one that also changes the run counter.
	/// </summary>
	public static IEnumerator LogEvent(String Event)
	{

		// Re-reads the stored count so the increment below builds on the saved value rather than
		// on the value loaded at Start.
		if(Event == "End Session")
			runs = PlayerPrefs.GetInt("Runs",0);

	
		string[] d = StampDate();
		string date = d[0]+"/"+d[1]+"/"+d[2];
		string hour = d[3]+":"+d[4]+":"+d[5];

	

		// The query string begins with "&", so the URL takes the form
		// "...event?&session_id=1&event=...".
		string myEvent = "&session_id="+session;
		myEvent += "&event="+Event;
		myEvent += "&environment="+Application.platform;
		// Local date and 24-hour time, formatted dd-MM-yyyy and HH:mm:ss and joined by "|".
		myEvent += "&localtime="+DateTime.Now.ToString("dd-MM-yyyy")+"|"+DateTime.Now.ToString("HH:mm:ss");
		WWWForm form = new WWWForm();
		form.AddField("session_id", session);
		form.AddField("event", Event);
		form.AddField("environment", Application.platform.ToString());
		form.AddField("localtime", DateTime.Now.ToString("dd-MM-yyyy")+"|"+DateTime.Now.ToString("HH:mm:ss"));

		yield return 0;

		var headers = new Hashtable();
		headers.Add("Content-Type", "application/x-www-form-urlencoded");
		headers.Add("API_TOKEN", "YOUR_API_TOKEN");

		// Only the URL is passed, so this is a plain GET.
		WWW www = new WWW("http://www.stats-host.example/api/analytics/event?"+myEvent);

		yield return www;



		if(Event == "End Session")
		{
			// Runs once the request completes, whatever its outcome, e.g. a stored 4 becomes 5. If
			// the coroutine is stopped first, the count is not saved.
			PlayerPrefs.SetInt("Runs",(runs+1));
		
		}
	}
	


}
