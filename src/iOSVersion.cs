/*
 * Parses the major, minor and patch numbers from Unity's operating-system string into a
 * three-element array, using 0 for any part not found.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class iOSVersion
{
	static Regex versionMatcher = new Regex(@"OS\ (\d+)\.(\d+)\.?(\d?)",RegexOptions.IgnoreCase | RegexOptions.Singleline);

	public static int[] Get()  
	{
		int[] version = new int[3];
		Match match = versionMatcher.Match(SystemInfo.operatingSystem);
		for (int i=0;i < 3;i++)  
		{
			// For example, "iOS 10.2" leaves the third group empty, which fails to parse, giving
			// 10, 2, 0; a string with no match gives 0, 0, 0.
			if (match == null || 
			    i >= match.Groups.Count || 
			    !match.Groups[i+1].Success || 
			    !int.TryParse(match.Groups[i+1].Value,out version[i]))
			{
				version[i] = 0;
			}

		}
		return version;
	}
}
