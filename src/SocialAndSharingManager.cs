/*
 * Builds share requests for Facebook and Twitter from localized strings held by
 * LocalizationManager. Facebook shares go straight to the plugin's share dialog as a parameter
 * dictionary. Twitter shares first load a bundled image through a coroutine, then pass the text
 * and the image bytes to TwitterHelper. Start must run before any Twitter share, since it creates
 * the helper those shares use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;


public class SocialAndSharingManager : MonoSingleton<SocialAndSharingManager> 
{
	/// <summary>
	/// Image file name looked up under the streaming assets folder for every Twitter share.
	/// </summary>
	public static string SOCIAL_SHARE_IMAGE = "socialShareImage.png";

    private TwitterHelper m_TwitterHelper;

    void Start()
    {
        FacebookAndroid.init(true);
        m_TwitterHelper = new TwitterHelper();
    }

    public void FacebookShareApp()
    {
        string iconLink = "http://cdn.example/shearSpeedSharingIcon.png";
		string text = MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.SHARE_APP_MESSAGE);
		string linkText = MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.SHARE_APP_LINK);

        // The localized store link and app message go in as link and description, and caption is
        // sent as an empty string.
        Dictionary<string, object> shareParams = new Dictionary<string, object>
        {
            {"link", linkText},
            {"name", MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.FB_NAME)},
            {"picture", iconLink},
            {"caption", string.Empty},
            {"description", text}
        };

         FacebookAndroid.showFacebookShareDialog(shareParams); 
    }

    public void FacebookShareScore(int distance)
    {
        string text = MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.SHARE_SCORE_MESSAGE);
        // Every "(1)" in the localized message becomes the distance, so "Ran (1) m" with 250 gives
        // "Ran 250 m".
        text = text.Replace("(1)",distance.ToString());

		string linkText = MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.SHARE_APP_LINK);
        string iconLink = "http://cdn.example/shearSpeedSharingIcon.png";

        Dictionary<string, object> shareParams = new Dictionary<string, object>
        {
            {"link", linkText},
            {"name", MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.FB_NAME)},
            {"picture", iconLink},
            {"caption", string.Empty},
            {"description", text}
        };

         FacebookAndroid.showFacebookShareDialog(shareParams);
    }

    public void TwitterShareApp()
    {
        string tweetString = MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.SHARE_APP_MESSAGE);
		// The link is appended with no separator, so any spacing must come from the localized
		// strings themselves.
		tweetString = tweetString + MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.SHARE_APP_LINK);

        string filePath = Application.streamingAssetsPath +"/" + SOCIAL_SHARE_IMAGE;

        StartCoroutine(GetShareImage(tweetString, filePath));
    }

    public void TwitterShareScore()
    {
        string tweetString = MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.SHARE_SCORE_MESSAGE);
		tweetString = tweetString + MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.SHARE_APP_LINK);

		// The replacement runs after the link is appended, so a "(1)" in either string is filled.
		// The cast truncates the distance, so 312.9 becomes 312.
		tweetString = tweetString.Replace("(1)",((int)MonoSingleton<ScoreManager>.Instance.PreviousRaceDistance).ToString());

		string filePath = Application.streamingAssetsPath +"/" + SOCIAL_SHARE_IMAGE; 

		StartCoroutine(GetShareImage(tweetString, filePath));
    }
    
    /// <summary>
    /// WWW is used because on Android the streaming assets path points inside the package, where
    /// plain file reads cannot reach. The tweet is sent only after the download has yielded.
    /// </summary>
    public IEnumerator GetShareImage(string tweetString,string imagePath)
    {
        WWW www = new WWW(imagePath);
        yield return www;

        m_TwitterHelper.ShareTweet(tweetString, www.bytes);
        www.Dispose();
    }

}
