// SKELETON: signatures only, replaced by the real LocalizationManager (issue 6).
using UnityEngine;

public class LocalizationManager : MonoSingleton<LocalizationManager>
{
	public enum EStringId
	{
		DISTANCE_UNITS, FB_NAME, GAME_TITLE_PIC, HOW_TO_PLAY, LOGO_PIC, PLAY_TUTORIAL, SHARE_APP_LINK,
		SHARE_APP_MESSAGE, SHARE_SCORE_MESSAGE, TUT_TRUMPER_REPEAT_SEQUENCE, TUT_TRUMPER_WATCH_SIGNS,
		TUT_TAP_JUMP, TUT_HIGH_JUMP, TUT_DUCK, TUT_COLLECT_GREEN, TUT_BOOST, TUT_MINI_GAME_SUCCESS, TUT_COMPLETE,
	}

	public string GetText(EStringId eId) { return eId.ToString(); }
}
