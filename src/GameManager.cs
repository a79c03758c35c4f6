/*
 * The game's round: loads the saved data, makes the flock, the trumper and the mini game, shows
 * the start menu, and runs a round from the containment facility's explosion to game over. The
 * lead sheep is the player; the followers and Timmy, last, replay its moves through InputHandler.
 * A lost lead (hit or grabbed) hands the lead to the next follower until the lives or the
 * followers run out.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(InputHandler), typeof(Boost))]
public class GameManager : MonoSingleton<GameManager>
{
	#region members
	[SerializeField]	private GameStats			m_GameStats;
	[SerializeField]	private GameRefs			m_GameRefs;
	[SerializeField]	private Camera2DFollow		m_GameCamera;
	[SerializeField]	private CameraTarget		m_CameraTarget;
	[SerializeField]	private FloorManager		m_FloorManager;
	[SerializeField]	private PCGManager			m_PCGManager;
	[SerializeField]	private PoolManager			m_PoolManager;
	[SerializeField]	private SheepPen			m_SheepPen;
	[SerializeField]	private Transform			m_SheepRootTransform;

						private InputHandler		m_Input;
						private Boost				m_Boost;
						private TrumperController	m_Trumper;
						private MiniGame			m_MiniGame;

						private List<PlayerController>	m_SheepList	= new List<PlayerController>();
						private List<PlayerController>	m_FlockList	= new List<PlayerController>();
						private PlayerController	m_Player;
						private PlayerController	m_Timmy;
						private PlayerController	m_GrabbedSheep;
						private float				m_fSheepStartPositionY;

						private bool				m_bIsGameRunning;
						private bool				m_bIsGamePaused;
						private bool				m_bIsRoundPlayed;
						private int					m_nNumLives;
						private float				m_fDistanceRan;
						private float				m_fLastPlayerPositionX;
						private float				m_fDuckTimeRemaining;

	public InputHandler Input { get { return m_Input; } }
	public Boost Boost { get { return m_Boost; } }
	public GameStats GameStats { get { return m_GameStats; } }
	public GameRefs GameRefs { get { return m_GameRefs; } }
	public Camera2DFollow GameCamera { get { return m_GameCamera; } }
	public CameraTarget CameraTarget { get { return m_CameraTarget; } }
	public FloorManager FloorManager { get { return m_FloorManager; } }
	public TrumperController Trumper { get { return m_Trumper; } }
	public MiniGame MiniGame { get { return m_MiniGame; } }
	public PoolManager PoolManager { get { return m_PoolManager; } }
	public PlayerController Player { get { return m_Player; } }
	public PlayerController PlayerToTrack { get { return m_Player; } }
	public PlayerController Timmy { get { return m_Timmy; } }
	public int FlockSize { get { return m_FlockList.Count; } }
	public Transform SheepRootTransform { get { return m_SheepRootTransform; } }
	public float GapBetweenBlocks { get { return m_GameStats.GapBetweenBlocks; } }
	public float GapBetweenMidAirBlocks { get { return m_GameStats.GapBetweenMidAirBlocks; } }
	#endregion

	#region Unity Callbacks
	//_____________________________________________________
	private void Awake()
	{
		m_Input = GetComponent<InputHandler>();
		m_Boost = GetComponent<Boost>();

		SaveLoadManager.Instance.LoadData();

		EventManager.OnPauseGame += OnGamePaused;
		EventManager.OnResumeGame += OnGameResumed;
		EventManager.OnGameEvent += OnGameEvent;
		EventManager.OnPlayerGrabbed += OnPlayerGrabbed;
		EventManager.OnGrabberRetracted += OnGrabberRetracted;
	}

	//_____________________________________________________
	private void Start()
	{
		for (int i = 0; i < m_GameRefs.NumNPCs; i++)
		{
			m_SheepList.Add(m_GameRefs.FlockSheepSetup[i].CreateCharacter());
		}
		m_Timmy = m_GameRefs.TimmySheepSetup.CreateCharacter();
		m_fSheepStartPositionY = m_SheepList[0].transform.position.y;
		ReturnFlockToPen();

		m_Trumper = ((GameObject)Instantiate(m_GameRefs.TrumperPrefab)).GetComponent<TrumperController>();

		m_MiniGame = ((GameObject)Instantiate(m_GameRefs.MiniGamePrefab)).GetComponent<MiniGame>();

		MonoSingleton<GUIManager>.Instance.LoadInMenu(GUIManager.Menus.start);
		MonoSingleton<GUIManager>.Instance.ShowMenu(GUIManager.Menus.start);
	}

	//_____________________________________________________
	private void Update()
	{
		if (!IsGameRunning())
		{
			return;
		}

		if (m_fDuckTimeRemaining > 0f)
		{
			m_fDuckTimeRemaining -= Time.deltaTime;
			if (m_fDuckTimeRemaining <= 0f)
			{
				m_fDuckTimeRemaining = 0f;
				m_Player.OnDuckComplete();
			}
		}

		float fPlayerPositionX = m_Player.transform.localPosition.x;
		float fDistance = fPlayerPositionX - m_fLastPlayerPositionX;
		m_fLastPlayerPositionX = fPlayerPositionX;
		m_fDistanceRan += fDistance;
		MonoSingleton<ScoreManager>.Instance.AddRaceDistance(fDistance);

		m_FloorManager.OnCameraPositionChanged(m_GameCamera.transform.position.x);
	}

	//_____________________________________________________
	protected override void Destroy()
	{
		EventManager.OnPauseGame -= OnGamePaused;
		EventManager.OnResumeGame -= OnGameResumed;
		EventManager.OnGameEvent -= OnGameEvent;
		EventManager.OnPlayerGrabbed -= OnPlayerGrabbed;
		EventManager.OnGrabberRetracted -= OnGrabberRetracted;
	}
	#endregion

	#region Round
	//_____________________________________________________
	public void BeginStartSequence()
	{
		if (m_bIsRoundPlayed)
		{
			m_FloorManager.RemoveAllBlocks();
			m_FloorManager.RemoveAllCollectables();
			m_Input.ClearInputData();
			MonoSingleton<ScoreManager>.Instance.OnGameRestart();
			ReturnFlockToPen();

			// A fresh trumper, parked as at launch: the last round's keeps driving at its last speed.
			Destroy(m_Trumper.gameObject);
			m_Trumper = ((GameObject)Instantiate(m_GameRefs.TrumperPrefab)).GetComponent<TrumperController>();
		}

		m_FloorManager.BeginStartSequence(m_bIsRoundPlayed, m_Trumper.gameObject);
	}

	//_____________________________________________________
	public void StartGame()
	{
		m_bIsGameRunning = true;
		m_bIsRoundPlayed = true;
		m_nNumLives = m_GameStats.NumLives;
		m_fDistanceRan = 0f;

		// The first sheep in the pen leads; the others follow in the order they were made.
		m_FlockList.Clear();
		m_FlockList.AddRange(m_SheepList);
		m_FlockList.RemoveAt(0);
		Vector3 fv3Position = m_SheepRootTransform.InverseTransformPoint(m_FloorManager.ContainmentFacility.transform.position);
		fv3Position.y = m_fSheepStartPositionY;
		m_SheepPen.ReleaseFlock(fv3Position);
		SetPlayer(m_SheepList[0]);

		MonoSingleton<GUIManager>.Instance.LoadInMenu(GUIManager.Menus.ingame);
		MonoSingleton<GUIManager>.Instance.ShowMenu(GUIManager.Menus.ingame);
		m_Boost.Reset();
		m_Input.IsEnabled = true;

		m_Trumper.OnGameStarted();
		m_FloorManager.SetRunning(true);
		m_PCGManager.SetPCGStats(0);
		m_PCGManager.InitialiseLevel();
		MonoSingleton<ScoreManager>.Instance.SetRaceStart(m_Player.transform.position);

		m_MiniGame.InitialiseCallbacks(OnMiniGameTimerExpired, OnMiniGameComplete);
		m_MiniGame.ResetMiniGameCount();
		// The tutorial's road holds only its set pieces: generation starts once it is complete.
		if (MonoSingleton<TutorialManager>.Instance.IsTutorialComplete())
		{
			EventManager.SendGameEvent(EGameEventId.PCGEnabled);
			m_MiniGame.StartMiniGameTimer(m_GameStats.MiniGameTimer);
		}
		else
		{
			MonoSingleton<TutorialManager>.Instance.OnGameStarted();
		}
	}

	//_____________________________________________________
	private void GameOver()
	{
		m_bIsGameRunning = false;

		m_Trumper.OnGameOver();
		m_FloorManager.SetRunning(false);
		m_FloorManager.OnGameOver();
		EventManager.SendGameEvent(EGameEventId.PCGDisabled);
		m_MiniGame.ForceStopMiniGame();
		MonoSingleton<GUIManager>.Instance.HideMenu(GUIManager.Menus.help);
		MonoSingleton<TutorialManager>.Instance.OnGameOver();
		MonoSingleton<ScoreManager>.Instance.OnGameOver();
		MonoSingleton<SaveLoadManager>.Instance.SaveData();

		MonoSingleton<GUIManager>.Instance.RemoveMenu(GUIManager.Menus.ingame);
		MonoSingleton<GUIManager>.Instance.LoadInMenu(GUIManager.Menus.gameover);
		MonoSingleton<GUIManager>.Instance.HandlerGameOver.SetDistanceRan((int)m_fDistanceRan);
		MonoSingleton<GUIManager>.Instance.ShowMenu(GUIManager.Menus.gameover);
		MonoSingleton<GUIManager>.Instance.HandlerGameOver.PlayGameOverSequence();
	}

	//_____________________________________________________
	public bool IsGameRunning()
	{
		return m_bIsGameRunning && (!m_bIsGamePaused || (MonoSingleton<TutorialManager>.Instance.IsGameplayPaused && !MonoSingleton<GUIManager>.Instance.HandlerInGame.IsPaused));
	}

	//_____________________________________________________
	public float GetGameSpeed()
	{
		if (m_Boost.IsRunning)
		{
			return m_GameStats.BoostSpeed;
		}

		float fSpeed = m_GameStats.RunSpeed + m_GameStats.SpeedIncrease * Mathf.Floor(m_fDistanceRan / m_GameStats.SpeedIncreaseDistance);
		return Mathf.Min(fSpeed, m_GameStats.MaxRunSpeed);
	}

	//_____________________________________________________
	public bool IsTrackingForward()
	{
		return m_CameraTarget.IsTrackingForward;
	}

	//_____________________________________________________
	public bool IsTrackingBackward()
	{
		return m_CameraTarget.IsTrackingBackward;
	}

	//_____________________________________________________
	private void OnGamePaused()
	{
		m_bIsGamePaused = true;
		Time.timeScale = 0f;
		m_Input.OnGamePaused();
	}

	//_____________________________________________________
	private void OnGameResumed()
	{
		if (MonoSingleton<TutorialManager>.Instance.IsGameplayPaused)
		{
			return;
		}
		m_bIsGamePaused = false;
		Time.timeScale = 1f;
		m_Input.OnGameResumed();
	}
	#endregion

	#region Flock
	//_____________________________________________________
	public PlayerController GetFlockMember(int nIndex)
	{
		return m_FlockList[nIndex];
	}

	//_____________________________________________________
	private void SetPlayer(PlayerController player)
	{
		m_Player = player;
		m_Player.SetAsPlayer(true);
		// The followers read the lead's snapshot before its own Update fills it in.
		m_Player.InputData.Position = m_Player.transform.localPosition;
		m_Player.EnableGroundCollision();
		m_Player.EnableBodyCollision();
		m_Player.GetComponent<Rigidbody2D>().isKinematic = false;

		m_fDuckTimeRemaining = 0f;
		m_fLastPlayerPositionX = m_Player.transform.localPosition.x;
		m_Input.ClearInputData();
	}

	//_____________________________________________________
	// Takes the lost lead out of play and hands the lead to the next follower; the round is over
	// when no life or no follower is left.
	private bool OnPlayerLost()
	{
		m_Player.DisableGroundCollision();
		m_Player.DisableBodyCollision();

		m_nNumLives--;
		if (m_nNumLives <= 0 || m_FlockList.Count == 0)
		{
			GameOver();
			return false;
		}

		PlayerController player = m_FlockList[0];
		m_FlockList.RemoveAt(0);
		SetPlayer(player);
		return true;
	}

	//_____________________________________________________
	// Every sheep goes back into the pen, the flock in order and Timmy last, idle and without
	// collisions, ready for ReleaseFlock.
	private void ReturnFlockToPen()
	{
		m_GrabbedSheep = null;
		for (int i = m_SheepPen.NumSheep; i > 0; i--)
		{
			m_SheepPen.ReleaseNPC(0, Vector3.zero);
		}

		for (int i = 0; i < m_SheepList.Count; i++)
		{
			PenSheep(m_SheepList[i]);
		}
		PenSheep(m_Timmy);
	}

	//_____________________________________________________
	private void PenSheep(PlayerController sheep)
	{
		sheep.IsHit = false;
		sheep.SetAsPlayer(false);
		sheep.DisableGroundCollision();
		sheep.DisableBodyCollision();

		Rigidbody2D body = sheep.GetComponent<Rigidbody2D>();
		body.velocity = Vector2.zero;
		body.isKinematic = true;

		m_SheepPen.AddSheep(sheep);
	}
	#endregion

	#region Moves
	//_____________________________________________________
	public bool StartBoost()
	{
		if (m_Boost.IsRunning)
		{
			return false;
		}

		if (!MonoSingleton<GUIManager>.Instance.HandlerInGame.Throttle.IsBoostEnabled)
		{
			return false;
		}

		m_Boost.StartBoost();
		return true;
	}

	//_____________________________________________________
	public void CancelDuck()
	{
		m_fDuckTimeRemaining = 0f;
		m_Player.OnDuckComplete();
	}

	//_____________________________________________________
	public void OnJumpStarted()
	{
		m_MiniGame.OnJumpStarted();
	}

	//_____________________________________________________
	public void OnJumpComplete()
	{
		m_Input.OnActionComplete();
	}

	//_____________________________________________________
	public void OnDuckStarted()
	{
		m_fDuckTimeRemaining = m_GameStats.DuckDuration;
		m_MiniGame.OnDuckStarted();
	}
	#endregion

	#region Blocks and obstacles
	//_____________________________________________________
	public void OnBlockBecameVisible(BlockBase block, bool bVisible)
	{
		// An obstacle that comes into view during a boost is disabled like those already there.
		Obstacle obstacle = block as Obstacle;
		if (bVisible && obstacle != null && m_Boost.IsRunning)
		{
			obstacle.SetAsZombie(true);
		}

		m_FloorManager.OnBlockBecameVisible(block, bVisible);
	}

	//_____________________________________________________
	public void OnPlayerHitObstacle(Obstacle obstacle)
	{
		if (!m_bIsGameRunning)
		{
			return;
		}

		// A hazard found by the ground ray may have no Obstacle component.
		if (obstacle != null)
		{
			obstacle.OnCollisionWithPlayer();
		}

		m_Player.OnHitObstruction();
		m_Player.PlayDeathSound();
		OnPlayerLost();
	}

	//_____________________________________________________
	// Coming down on top of an obstacle is a landing; any other contact of the lead is a hit. Seen
	// from the obstacle, the contact normal points down when the lead lands on it.
	public void OnObstacleHitCollider(Obstacle obstacle, Collision2D collision)
	{
		if (!IsPlayerCollider(collision.collider))
		{
			return;
		}

		if (collision.contacts[0].normal.y < -0.5f)
		{
			m_Player.OnLandedOnObstacle(obstacle);
		}
		else
		{
			OnPlayerHitObstacle(obstacle);
		}
	}

	//_____________________________________________________
	public void OnObstacleHitTrigger(Obstacle obstacle, Collider2D collider)
	{
		if (IsPlayerCollider(collider))
		{
			OnPlayerHitObstacle(obstacle);
		}
	}

	//_____________________________________________________
	private bool IsPlayerCollider(Collider2D collider)
	{
		return collider.GetComponentInParent<PlayerController>() == m_Player;
	}
	#endregion

	#region Events and mini game
	//_____________________________________________________
	private void OnGameEvent(EGameEventId eEventId)
	{
		switch (eEventId)
		{
			case EGameEventId.BoostStarted:
			{
				ForEachSheepInPlay(sheep => sheep.OnBoostStarted());
				MonoSingleton<ScoreManager>.Instance.AddBoost();
				m_FloorManager.DisableObstacles();
				break;
			}
			case EGameEventId.BoostEnded:
			{
				ForEachSheepInPlay(sheep => sheep.OnBoostComplete());
				m_FloorManager.EnableObstacles();
				break;
			}
			case EGameEventId.PCGCleared:
			{
				if (!m_bIsGameRunning)
				{
					break;
				}

				// The road is clear: either for the mini game whose timer expired, or after a boost.
				if (m_MiniGame.IsWaitingToStart)
				{
					m_MiniGame.StartMiniGame(PlayerToTrack);
				}
				else if (!m_MiniGame.IsRunning && MonoSingleton<TutorialManager>.Instance.IsTutorialComplete())
				{
					EventManager.SendGameEvent(EGameEventId.PCGEnabled);
				}
				break;
			}
			case EGameEventId.MiniGameEnded:
			{
				EventManager.SendGameEvent(EGameEventId.PCGEnabled);
				break;
			}
		}
	}

	//_____________________________________________________
	private void ForEachSheepInPlay(System.Action<PlayerController> action)
	{
		action(m_Player);
		for (int i = 0; i < m_FlockList.Count; i++)
		{
			action(m_FlockList[i]);
		}
		action(m_Timmy);
	}

	//_____________________________________________________
	private void OnMiniGameTimerExpired()
	{
		EventManager.SendGameEvent(EGameEventId.PCGDisabled);
	}

	//_____________________________________________________
	private void OnMiniGameComplete(PlayerController player, bool bWon)
	{
		// The mini game takes the input away when the answer comes too late; the run gives it back
		m_Input.IsEnabled = true;
		EventManager.SendGameEvent(EGameEventId.PCGEnabled);
	}

	//_____________________________________________________
	// The grabbed lead hangs from the grabber until it is retracted, then goes into the pen.
	private void OnPlayerGrabbed()
	{
		if (!m_bIsGameRunning)
		{
			return;
		}

		m_GrabbedSheep = m_Player;
		m_Trumper.OnPlayerGrabbed(m_GrabbedSheep);
		m_GrabbedSheep.OnPlayerGrabbed();
		m_GrabbedSheep.SetIsElectricuted(true);

		if (OnPlayerLost())
		{
			m_MiniGame.OnPlayerCaptured();
		}
	}

	//_____________________________________________________
	private void OnGrabberRetracted()
	{
		if (m_GrabbedSheep != null)
		{
			m_SheepPen.AddSheep(m_GrabbedSheep);
			m_GrabbedSheep = null;
		}

		m_MiniGame.OnGrabberRetracted();
	}
	#endregion
}
