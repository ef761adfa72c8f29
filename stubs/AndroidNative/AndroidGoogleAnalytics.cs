// Stand-in for the Android native plugin's analytics tracker: each view and event is printed as one line with the tracker id.
using UnityEngine;

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
	string trackerId = string.Empty;
	bool tracking;

	public void StartTracking() { tracking = true; }

	public void SetTrackerID(string id) { trackerId = id; }

	public void SendView() { SendView(Application.loadedLevelName); }

	public void SendView(string appScreen)
	{
		Print("view " + appScreen);
	}

	public void SendEvent(string category, string action, string label, long value)
	{
		Print("event " + category + " / " + action + " / " + label + " / " + value);
	}

	void Print(string hit)
	{
		Debug.Log("Analytics [" + trackerId + "]" + (tracking ? " " : " (not started) ") + hit);
	}
}
