/*
 * Carries game-wide notifications through static C# events, so senders and listeners use the class
 * name and never need the singleton instance. Every raise method checks for subscribers first,
 * which makes a raise with no listeners a no-op.
 */
using UnityEngine;

public class EventManager : MonoSingleton<EventManager>
{
	private const int s_NumGameEvents = (int)EGameEventId.Max;

	#region Delegate Declaration
	//______________________________________________________
	public delegate void EventDelegate(EGameEventId eEventId);
	/// <summary>
	/// A static event keeps its subscribers referenced, so listeners must unsubscribe when
	/// destroyed, as BoostTutorialSetPiece does in OnDestroy.
	/// </summary>
	public static event EventDelegate OnGameEvent;
	
	//_____________________________________________________
	public delegate void GrabberArmExtendedDelegate();
	public static event GrabberArmExtendedDelegate OnGrabberExtended;
	
	public static void DoGrabberExtended()
	{
		if(OnGrabberExtended != null)
			OnGrabberExtended();
	}
	
	//_____________________________________________________
	public delegate void GrabberArmRetractedDelegate();
	public static event GrabberArmRetractedDelegate OnGrabberRetracted;
	
	public static void DoGrabberRetracted()
	{
		if(OnGrabberRetracted != null)
			OnGrabberRetracted();
	}
	
	//_____________________________________________________
	public delegate void PlayerGrabbedDelegate();
	public static event PlayerGrabbedDelegate OnPlayerGrabbed;
	
	public static void SentPlayerGrabbedEvent()
	{
		if(OnPlayerGrabbed != null)
			OnPlayerGrabbed();
	}
	
	//_____________________________________________________
	public delegate void PauseDelegate();
	/// <summary>
	/// Raised by PauseGame, as OnResumeGame is raised by ResumeGame.
	/// </summary>
	public static event PauseDelegate OnPauseGame;
	
	//_____________________________________________________
	public delegate void ResumeGameDelegate();
	public static event ResumeGameDelegate OnResumeGame;
	#endregion
	
	#region Game Events
	//_____________________________________________________
	public static void PauseGame()
	{
		if(OnPauseGame != null)
			OnPauseGame();
	}

	//_____________________________________________________
	public static void ResumeGame()
	{
		if(OnResumeGame != null)
			OnResumeGame();
	}
	
	//_____________________________________________________
	public static void SendGameEvent(EGameEventId eEventId)
	{
		// Ids at or above Max are dropped silently; passing Max itself reaches no listener.
		if(OnGameEvent != null && (int)eEventId < s_NumGameEvents)
		{
			OnGameEvent(eEventId);
		}
	}
	
	#endregion
	
}
