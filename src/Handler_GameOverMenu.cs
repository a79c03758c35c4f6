// The game-over screen, which is also the high-score screen opened from the start menu: shows the
// distance ran (or the best distance), replays a round (not from the high-score screen), and through
// its corner buttons goes back to the start menu or shares the score behind the parent gate.
using UnityEngine;
using UnityEngine.UI;

public class Handler_GameOverMenu : MonoBehaviour, ICornerButtonUsable
{
	// upper right: back to the start menu, lower right: share on Twitter, lower left: share on Facebook
	[ SerializeField 	]
	private Sprite[]	m_CornerButtonImages;
	[ SerializeField 	]
	private string[] 	m_CornerButtonAudioIds = new string[3];

	[ SerializeField 	]
	private GameButton 	m_ReplayButton;
	[ SerializeField 	]
	private Text 		m_ReplayText;
	[ SerializeField 	]
	private Text 		m_TitleText;
	[ SerializeField 	]
	private Text 		m_DistanceText;
	[ SerializeField 	]
	private Text 		m_DistanceUnitsText;

	private float 		m_fCountUpTime = 1.0f;
	private int 		m_nDistanceRan = 0;

	public bool IsHighScoreScreen { get; set; }

	public Sprite upperRightButtonImage { get ; set; }
	public Sprite lowerRightButtonImage { get ; set; }
	public Sprite lowerLeftButtonImage { get ; set; }

	public string upperRightButtonAudioId { get ; set; }
	public string lowerRightButtonAudioId { get ; set; }
	public string lowerLeftButtonAudioId { get ; set; }

	private void Awake( )
	{
		upperRightButtonImage = m_CornerButtonImages [ 0 ];
		lowerRightButtonImage = m_CornerButtonImages [ 1 ];
		lowerLeftButtonImage = m_CornerButtonImages [ 2 ];
		upperRightButtonAudioId = m_CornerButtonAudioIds [ 0 ];
		lowerRightButtonAudioId = m_CornerButtonAudioIds [ 1 ];
		lowerLeftButtonAudioId = m_CornerButtonAudioIds [ 2 ];

		m_ReplayButton.SetAction( ReplayButtonFunctionality );
	}

	public void SetDistanceRan( int nDistance )
	{
		m_nDistanceRan = nDistance;
		m_DistanceText.text = nDistance.ToString( );
	}

	public void PlayGameOverSequence( )
	{
		LocalizationManager.EStringId eTitle = IsHighScoreScreen ? LocalizationManager.EStringId.HIGH_SCORE : LocalizationManager.EStringId.GAME_OVER;
		m_TitleText.text = LocalizationManager.Instance.GetText( eTitle );
		m_DistanceUnitsText.text = LocalizationManager.Instance.GetText( LocalizationManager.EStringId.DISTANCE_UNITS );
		m_ReplayText.text = LocalizationManager.Instance.GetText( LocalizationManager.EStringId.REPLAY );

		// a round starts from the start menu, which set up the tutorial and the blur before the high-score screen opened
		m_ReplayButton.gameObject.SetActive( !IsHighScoreScreen );

		AnalyticsManager.Instance.LogScreen( IsHighScoreScreen ? "High Score" : "Game Over" );

		// count the distance up
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0f, "to", ( float )m_nDistanceRan, "time", m_fCountUpTime, "onupdate", "OnDistanceUpdate" ) );
	}

	private void OnDistanceUpdate( float fDistance )
	{
		m_DistanceText.text = ( ( int )fDistance ).ToString( );
	}

	private void ReplayButtonFunctionality( )
	{
		AnalyticsManager.Instance.LogEvent( "ButtonPressed", "Replay Button", "Replay", 0 );
		AudioController.Play( "GUI_Select" );

		Handler_CornerButtons.Instance.HideButtons( );
		GUIManager.Instance.RemoveMenu( GUIManager.Menus.gameover );
		GameManager.Instance.BeginStartSequence( );
	}

	// back to the start menu
	public void UpperRightButtonFunctionality( )
	{
		GUIManager.Instance.RemoveMenu( GUIManager.Menus.gameover );
		GUIManager.Instance.LoadInMenu( GUIManager.Menus.start );
		GUIManager.Instance.ShowMenu( GUIManager.Menus.start );
	}

	public void LowerRightButtonFunctionality( )
	{
		GUIManager.Instance.onParentGatePassed = DoShareTwitter;
		GUIManager.Instance.LoadInMenu( GUIManager.Menus.parentgate );
	}

	public void LowerLeftButtonFunctionality( )
	{
		GUIManager.Instance.onParentGatePassed = DoShareFacebook;
		GUIManager.Instance.LoadInMenu( GUIManager.Menus.parentgate );
	}

	private void DoShareFacebook( )
	{
		AnalyticsManager.Instance.LogEvent( "ButtonPressed", "Corner Button", "Share Facebook Score", 0 );
		SocialAndSharingManager.Instance.FacebookShareScore( m_nDistanceRan );
	}

	private void DoShareTwitter( )
	{
		AnalyticsManager.Instance.LogEvent( "ButtonPressed", "Corner Button", "Share Twitter Score", 0 );
		SocialAndSharingManager.Instance.TwitterShareScore( );
	}
}
