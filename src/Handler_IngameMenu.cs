// The in-game HUD: the distance ran and the throttle meter; its one corner button (upper right)
// pauses and resumes the round.
using UnityEngine;

public class Handler_IngameMenu : MonoBehaviour, ICornerButtonUsable
{
	[ SerializeField 	]
	private ScoreGUI 		m_Score;
	[ SerializeField 	]
	private ThrottleMeter 	m_Throttle;

	[ SerializeField 	]
	private Sprite 			m_PauseButtonImage;
	[ SerializeField 	]
	private string 			m_PauseButtonAudioId;

	private bool 			m_bIsPaused = false;

	// Paused by the player: while a tutorial prompt holds the run too, the run and the moves stay stopped
	public bool IsPaused { get { return m_bIsPaused; } }
	public ScoreGUI Score { get { return m_Score; } }
	public ThrottleMeter Throttle { get { return m_Throttle; } }

	public Sprite upperRightButtonImage { get ; set; }
	public Sprite lowerRightButtonImage { get ; set; }
	public Sprite lowerLeftButtonImage { get ; set; }

	public string upperRightButtonAudioId { get ; set; }
	public string lowerRightButtonAudioId { get ; set; }
	public string lowerLeftButtonAudioId { get ; set; }

	private void Awake( )
	{
		// only the pause button; the other corner buttons hide
		upperRightButtonImage = m_PauseButtonImage;
		upperRightButtonAudioId = m_PauseButtonAudioId;
	}

	public void UpperRightButtonFunctionality( )
	{
		m_bIsPaused = !m_bIsPaused;
		if( m_bIsPaused )
		{
			AnalyticsManager.Instance.LogEvent( "ButtonPressed", "Corner Button", "Pause", 0 );
			EventManager.PauseGame( );
		}
		else
		{
			EventManager.ResumeGame( );
		}
	}

	public void LowerRightButtonFunctionality( )
	{
	}

	public void LowerLeftButtonFunctionality( )
	{
	}
}
