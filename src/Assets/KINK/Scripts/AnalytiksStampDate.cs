using System;

public partial class Analytiks
{
	// Day, month, year, hour, minute, second
	public static string[] StampDate()
	{
		DateTime now = DateTime.Now;
		return new string[] { now.ToString("dd"), now.ToString("MM"), now.ToString("yyyy"), now.ToString("HH"), now.ToString("mm"), now.ToString("ss") };
	}
}
