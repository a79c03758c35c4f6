// SKELETON: signatures only, replaced by the real LocalizationManager (issue 6).
using UnityEngine;

public class LocalizationManager : MonoSingleton<LocalizationManager>
{
	public enum EStringId
	{
		DISTANCE_UNITS, FB_NAME, GAME_TITLE_PIC, HOW_TO_PLAY, LOGO_PIC, PLAY_TUTORIAL, SHARE_APP_LINK,
		SHARE_APP_MESSAGE, SHARE_SCORE_MESSAGE, TUT_TRUMPER_REPEAT_SEQUENCE, TUT_TRUMPER_WATCH_SIGNS,
	}

	public string GetText(EStringId eId) { return eId.ToString(); }
}
