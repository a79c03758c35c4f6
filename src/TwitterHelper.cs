/*
 * Posts a tweet, with an optional image, through the Android Twitter plugin, showing the login
 * dialog first when no user is logged in.
 */
using UnityEngine;
using Prime31;

class TwitterHelper
{
	private string m_TweetString;
	private byte[] m_Pixels;

	public TwitterHelper()
	{
		TwitterAndroid.init("YOUR_CONSUMER_KEY", "YOUR_CONSUMER_SECRET", "twitterplugin");
	}

	public void ShareTweet(string tweetString, byte[] pixels = null)
	{
		Debug.Log("ShareTweet");
		Debug.Log("TwitterAndroid.isLoggedIn() " + TwitterAndroid.isLoggedIn());
		m_TweetString = tweetString;
		m_Pixels = pixels;

		if (TwitterAndroid.isLoggedIn())
		{
			SendTweet(m_TweetString);
		}
		else {
			// SendTweet stays subscribed only until the first successful login, because it
			// unsubscribes itself after posting; it posts the stored text and image and does not
			// read its string argument.
			TwitterManager.loginSucceededEvent += SendTweet;
			TwitterAndroid.showLoginDialog(false);
		}
	}

	public void SendTweet(string s)
	{
		Debug.Log("SendTweet");

		if (m_Pixels == null)
		{
			TwitterAndroid.postStatusUpdate(m_TweetString);
		}
		else {
			TwitterAndroid.postStatusUpdate(m_TweetString, m_Pixels);
		}

		TwitterManager.loginSucceededEvent -= SendTweet;
	}
}
