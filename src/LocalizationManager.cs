// Holds the game's texts: reads the strings file (one ID=text line each) from Resources at Awake
// and hands out the text of each string id. LOGO_PIC and GAME_TITLE_PIC hold Resources paths of sprites.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : MonoSingleton<LocalizationManager>
{
	public enum EStringId
	{
		DISTANCE_UNITS,
		FB_NAME,
		GAME_TITLE_PIC,
		HOW_TO_PLAY,
		LOGO_PIC,
		PLAY_TUTORIAL,
		SHARE_APP_LINK,
		SHARE_APP_MESSAGE,
		SHARE_SCORE_MESSAGE,
		TUT_TRUMPER_REPEAT_SEQUENCE,
		TUT_TRUMPER_WATCH_SIGNS,
		TUT_TAP_JUMP,
		TUT_HIGH_JUMP,
		TUT_DUCK,
		TUT_COLLECT_GREEN,
		TUT_BOOST,
		TUT_MINI_GAME_SUCCESS,
		TUT_COMPLETE,
		GAME_OVER,
		HIGH_SCORE,
		REPLAY,
		TRAILER_TITLE,
		PARENT_GATE_TITLE,
		PARENT_GATE_QUESTION,
	}

	private const string STRINGS_FILE = "Localization/en";

	private Dictionary<EStringId, string> m_Strings;

	private void Awake( )
	{
		m_Strings = new Dictionary<EStringId, string>( );

		TextAsset stringsFile = Resources.Load< TextAsset >( STRINGS_FILE );
		string[] lines = stringsFile.text.Split( new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries );
		foreach( string line in lines )
		{
			int nSplit = line.IndexOf( '=' );
			if( nSplit < 0 )
				continue;

			EStringId eId = ( EStringId )Enum.Parse( typeof( EStringId ), line.Substring( 0, nSplit ) );
			m_Strings[ eId ] = line.Substring( nSplit + 1 );
		}
	}

	public string GetText( EStringId eId )
	{
		return m_Strings[ eId ];
	}
}
