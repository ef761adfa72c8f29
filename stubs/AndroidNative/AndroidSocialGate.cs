// Stand-in for the Android native plugin's share intent: the share is printed.
using UnityEngine;

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, string subject)
	{
		Debug.Log("Share: title '" + caption + "', subject '" + subject + "', message '" + message + "'");
	}
}
