using System.Linq;
using System.Net.NetworkInformation;

public class MacFinder
{
	// This machine's MAC addresses, upper-case hex without separators
	public static string[] GetMacAddress()
	{
		return NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()).Where(mac => mac.Trim('0').Length > 0).ToArray();
	}
}
