/*
 * Drives the start menu. Awake copies the serialized corner-button sprites and audio ids into the
 * ICornerButtonUsable properties and turns on the main camera's blur. Start registers the menu
 * with Handler_CornerButtons and fills in localized text and images. The play and tutorial buttons
 * set m_bStartGame, hide the buttons and remove the start menu. A later call to DestroyMenu fades
 * the title, turns the blur off, begins the start sequence and destroys this object, and while
 * m_bStartGame is set the corner and tutorial buttons do nothing.
 */
using UnityEngine;
using System.Collections;
using com.draritec.lib;
using UnityEngine.UI;

public class Handler_StartMenu : MonoBehaviour, ICornerButtonUsable
{
	public Canvas 		menuCanvas;
	
	[ SerializeField 	]
	private Sprite[]	cornerButtonImages;
	[ SerializeField 	]
	private string[] 	cornerButtonAudioIds = new string[3];

	public GameButton 	playButton;
	public GameButton 	tutButton;
	
	[ SerializeField 	]
	private Text 		tutText;
	
	/// <summary>
	/// Seconds elapsed in the fade; DestroyMenu resets it to 0 before each fade starts.
	/// </summary>
	private float 		destroyTimer = 0f;
	/// <summary>
	/// Length of the fade in seconds; at 0.3 s elapsed the alpha is 1 - 0.3 / 0.6 = 0.5.
	/// </summary>
	private float 		fadeAwayTime = 0.6f;

	private BlurEffect 	blurEffect;
	[ SerializeField 	]
	private CanvasRenderer titleBoxCanvasRenderer;
	[ SerializeField 	]	
	private CanvasRenderer titleImageCanvasRenderer;
	[ SerializeField 	]	
	private CanvasRenderer titleTextCanvasRenderer;

	[ SerializeField 	]
	private Image logoPic;
	[ SerializeField 	]
	private Image gameTitlePic;

	/// <summary>
	/// The play and tutorial buttons set this flag; DestroyMenu fades only while it is true and
	/// clears it, so a second call starts no second fade.
	/// </summary>
	private bool m_bStartGame = false;

	
	public Sprite upperRightButtonImage { get ; set; }
	public Sprite lowerRightButtonImage { get ; set; }
	public Sprite lowerLeftButtonImage { get ; set; }

	public string upperRightButtonAudioId { get ; set; }
	public string lowerRightButtonAudioId { get ; set; }
	public string lowerLeftButtonAudioId { get ; set; }

	private void Awake( )
	{
		upperRightButtonImage = cornerButtonImages [ 0 ];
		lowerRightButtonImage = cornerButtonImages [ 1 ];
		lowerLeftButtonImage = cornerButtonImages [ 2 ];
		upperRightButtonAudioId = cornerButtonAudioIds [ 0 ];
		lowerRightButtonAudioId = cornerButtonAudioIds [ 1 ];
		lowerLeftButtonAudioId = cornerButtonAudioIds [ 2 ];

		// Looks up the blur only when none is cached and enables it behind the menu; the fade's
		// end and OnDestroy disable it again.
		if( Camera.main != null && blurEffect == null )
		{
			blurEffect = Camera.main.GetComponent< BlurEffect >( );
			if( blurEffect != null )
			{
				blurEffect.enabled = true;
			}
		}
	}

	private void Start( )
	{
		// this needs to exist before any other functions are called!
		Handler_CornerButtons.Instance.SetupCornerButtons( this );
		tutText.text = LocalizationManager.Instance.GetText( LocalizationManager.EStringId.PLAY_TUTORIAL );
		// The localized string is used as a Resources path, so the sprite that loads can differ by
		// language.
		logoPic.sprite = Resources.Load< Sprite >( LocalizationManager.Instance.GetText( LocalizationManager.EStringId.LOGO_PIC ) );
		gameTitlePic.sprite = Resources.Load< Sprite >( LocalizationManager.Instance.GetText( LocalizationManager.EStringId.GAME_TITLE_PIC ) );

		AnalyticsManager.Instance.LogScreen( "Main Menu" );
	}
	
	//FADE MENU OUT
	public void DestroyMenu( )
	{
		if( m_bStartGame )
		{
			m_bStartGame = false;
			destroyTimer = 0f;
			StartCoroutine( FadeAndDestroy( ) );
		}
	}

	private IEnumerator FadeAndDestroy( )
	{
		while( destroyTimer < fadeAwayTime )
		{
			// Alpha falls linearly from 1 toward 0, and the timer advances by the frame time after
			// each frame.
			float scalar = 1f - ( destroyTimer / fadeAwayTime );
			titleBoxCanvasRenderer.SetAlpha( scalar );
			titleImageCanvasRenderer.SetAlpha( scalar );
			titleTextCanvasRenderer.SetAlpha( scalar );
			destroyTimer += Time.deltaTime;
			yield return null;
		}
		if( Camera.main != null )
		{
			BlurEffect blurEffect = Camera.main.GetComponent<BlurEffect>( );
			if( blurEffect != null )
			{
				blurEffect.enabled = false;
			}
		}
		// The start sequence begins only after the fade loop ends, and the menu object is
		// destroyed last.
		GameManager.Instance.BeginStartSequence( );
		Destroy( gameObject );
	}
	
	public void UpperRightButtonFunctionality( )
	{
		if( m_bStartGame )
			return;
		GUIManager.Instance.LoadInMenu( GUIManager.Menus.trailer );
		GUIManager.Instance.ShowMenu( GUIManager.Menus.trailer );
		AnalyticsManager.Instance.LogEvent( "ButtonPressed", "Corner Button", "Trailer" );
	}
	
	public void LowerRightButtonFunctionality( )
	{
		if( m_bStartGame )
			return;
		GUIManager.Instance.HideMenu( GUIManager.Menus.start );
		GUIManager.Instance.RemoveMenu( GUIManager.Menus.start );
		GUIManager.Instance.LoadInMenu( GUIManager.Menus.gameover );
		GUIManager.Instance.HandlerGameOver.SetDistanceRan( ( int )ScoreManager.Instance.HighestDistanceRan );
		GUIManager.Instance.ShowMenu( GUIManager.Menus.gameover );

		GUIManager.Instance.HandlerGameOver.IsHighScoreScreen = true;
		GUIManager.Instance.HandlerGameOver.PlayGameOverSequence( );
	}

	public void LowerLeftButtonFunctionality( )
	{
		if( m_bStartGame )
			return;
		// Stores DoShare as the parent gate's callback and then loads the gate, so sharing does
		// not start here.
		GUIManager.Instance.onParentGatePassed = Handler_StartMenu.DoShare;
		GUIManager.Instance.LoadInMenu( GUIManager.Menus.parentgate );
	}

	private static void DoShare( )
	{
		AnalyticsManager.Instance.LogEvent( "ButtonPressed", "Corner Button", "Share Facebook App" );
		SocialAndSharingManager.Instance.FacebookShareApp( );
	}


	private void LinkButtonFunctionality( )
	{
	}


	public void PlayButtonFunctionality( )
	{
		AnalyticsManager.Instance.LogEvent( "ButtonPressed", "Play Button", "Play" );
		AudioController.Play( "GUI_Select" );

		// Marks the tutorial stages complete or not to match the saved tutorial state.
		if( SaveLoadManager.Instance.IsEntireTutorialComplete )
		{
			TutorialManager.Instance.SetAllStagesComplete( true );
		}
		else
		{
			TutorialManager.Instance.SetAllStagesComplete( false );
		}

		m_bStartGame = true;
		CloseAndUnload( );
	}
	
	public void TutButtonFunctionality( )
	{
		if( m_bStartGame )
			return;
		AudioController.Play( "GUI_Select" );
	 	AnalyticsManager.Instance.LogEvent( "ButtonPressed", "Long Button", "Tutorials" );

		// Clears every stage even when the saved tutorial is already complete.
		TutorialManager.Instance.SetAllStagesComplete( false );
	
		m_bStartGame = true;
		CloseAndUnload( );
	}

	/// <summary>
	/// Hides the main and corner buttons and removes the start menu; the fade still waits for
	/// DestroyMenu.
	/// </summary>
	private void CloseAndUnload( )
	{
		HideButtons( );
		GUIManager.Instance.RemoveMenu( GUIManager.Menus.start );
	}
	
	private void HideButtons( )
	{
		tutButton.gameObject.SetActive( false );
		playButton.gameObject.SetActive( false );
		Handler_CornerButtons.Instance.HideButtons( );
	}

	/// <summary>
	/// Turns the blur off on any destroy, including one that never ran FadeAndDestroy.
	/// </summary>
	void OnDestroy( )
	{
		if( Camera.main != null )
		{
			BlurEffect blurEffect = Camera.main.GetComponent<BlurEffect>( );
			if( blurEffect != null )
			{
				blurEffect.enabled = false;
			}
		}
	}
}
