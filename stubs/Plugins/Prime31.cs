// Stand-in for the Prime31 Facebook and Twitter plug-ins: dialogs and posts are printed, and the Twitter login always succeeds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public static class FacebookAndroid
	{
		public static void init(bool printDebugOutput = true)
		{
		}

		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			Debug.Log("[facebook] share dialog: " + string.Join(", ", parameters.Select(pair => pair.Key + "=" + pair.Value)));
		}
	}

	//______________________________________________________

	// Logged out at the start of each process; the login dialog logs in at once.
	public static class TwitterAndroid
	{
		private const string USER_NAME = "player";

		private static bool s_bLoggedIn;

		public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme)
		{
		}

		public static bool isLoggedIn()
		{
			return s_bLoggedIn;
		}

		public static void showLoginDialog(bool useExternalBrowserForAuthentication = false)
		{
			s_bLoggedIn = true;
			Debug.Log("[twitter] logged in as " + USER_NAME);
			TwitterManager.OnLoginSucceeded(USER_NAME);
		}

		public static void postStatusUpdate(string status)
		{
			Post(status, null);
		}

		public static void postStatusUpdate(string status, byte[] image)
		{
			Post(status, image);
		}

		private static void Post(string status, byte[] image)
		{
			if (!s_bLoggedIn)
			{
				Debug.Log("[twitter] not logged in: tweet not sent");
				return;
			}
			Debug.Log("[twitter] tweet: " + status + (image != null ? " (image, " + image.Length + " bytes)" : ""));
		}
	}

	//______________________________________________________

	public static class TwitterManager
	{
		// Raised with the user name.
		public static event Action<string> loginSucceededEvent;

		internal static void OnLoginSucceeded(string userName)
		{
			if (loginSucceededEvent != null)
			{
				loginSucceededEvent(userName);
			}
		}
	}
}
