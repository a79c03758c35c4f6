// Stand-in for the Google Analytics V3 plug-in: each hit is printed as one line instead of being sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogScreen(string title)
	{
		Debug.Log("[analytics] screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("[analytics] event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}

	public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
	{
		Debug.Log("[analytics] timing " + timingCategory + " / " + timingInterval + " / " + timingName + " / " + timingLabel);
	}

	public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
	{
		Debug.Log("[analytics] social " + socialNetwork + " / " + socialAction + " / " + socialTarget);
	}
}
