// Leads a new player through the tutorial's stages in order (tap jump, high jump, duck, boost, mini game):
// places each stage's set piece ahead of the flock, pauses at its trigger with the stage's prompt in the
// help menu until the player makes that stage's move, and saves each stage as it completes.
using UnityEngine;
using Tutorial;

public class TutorialManager : MonoSingleton<TutorialManager>
{
	#region members
	/// <summary>
	/// Indexed by (int)m_eMode when a set piece is reached, so entry k is the prompt of the mode
	/// whose value is k; only the four set-piece stages have one.
	/// </summary>
	private static readonly LocalizationManager.EStringId[] s_StagePromptIds =
	{
		LocalizationManager.EStringId.TUT_TAP_JUMP,
		LocalizationManager.EStringId.TUT_HIGH_JUMP,
		LocalizationManager.EStringId.TUT_DUCK,
		LocalizationManager.EStringId.TUT_BOOST,
	};

	/// <summary>
	/// CompleteStage moves on with m_eMode + 1, so the enum's order is the stage order. The mode is
	/// not reset at game over, so the next round resumes at the same stage.
	/// </summary>
	private ETutorialMode m_eMode = ETutorialMode.TapJump;

	/// <summary>
	/// True from OnGameStarted until game over or the Complete stage; it keeps mini game and boost
	/// endings outside a tutorial run from completing a stage.
	/// </summary>
	private bool m_bIsRunning;
	public bool IsRunning { get { return m_bIsRunning; } }

	// Gameplay is held paused while a stage's prompt waits for the player's move
	private bool m_bIsGameplayPaused;
	public bool IsGameplayPaused { get { return m_bIsGameplayPaused; } }

	// The tutorial never holds input back: at a prompt only the stage's move is taken (OnPlayer... below)
	public bool IsInputEnabled { get { return true; } }

	/// <summary>
	/// m_SetPiece is the current stage's set piece. m_PassedSetPiece is the previous one, kept
	/// until it scrolls off screen.
	/// </summary>
	private TutorialSetPiece m_SetPiece;
	private TutorialSetPiece m_PassedSetPiece;
	/// <summary>
	/// Set once the trigger is hit, so it fires once per placement and the collect-green message no
	/// longer shows after it.
	/// </summary>
	private bool m_bIsSetPieceReached;
	private bool m_bIsCollectGreenShown;
	#endregion

	#region Unity Callbacks
	//_____________________________________________________
	private void OnEnable()
	{
		// Paired with the removal in OnDisable, so a disabled manager gets no game events.
		EventManager.OnGameEvent += OnGameEvent;
	}

	//_____________________________________________________
	private void OnDisable()
	{
		EventManager.OnGameEvent -= OnGameEvent;
	}

	//_____________________________________________________
	private void Update()
	{
		if (m_PassedSetPiece != null && m_PassedSetPiece.IsOffScreenLeft)
		{
			Destroy(m_PassedSetPiece.gameObject);
			m_PassedSetPiece = null;
		}

		// HidePrompt clears the flag, so this hides the collect-green message once, when the
		// throttle first reports the boost enabled.
		if (m_bIsCollectGreenShown && MonoSingleton<GUIManager>.Instance.HandlerInGame.Throttle.IsBoostEnabled)
		{
			HidePrompt();
		}
	}
	#endregion

	#region Game Flow
	//_____________________________________________________
	public bool IsTutorialComplete()
	{
		return m_eMode == ETutorialMode.Complete;
	}

	//_____________________________________________________
	public void SetAllStagesComplete(bool bComplete)
	{
		SaveLoadManager saveLoadManager = MonoSingleton<SaveLoadManager>.Instance;
		saveLoadManager.IsTapJumpTutorialComplete = bComplete;
		saveLoadManager.IsHighJumpTutorialComplete = bComplete;
		saveLoadManager.IsDuckTutorialComplete = bComplete;
		saveLoadManager.IsBoostTutorialComplete = bComplete;
		saveLoadManager.IsMiniGameTutorialComplete = bComplete;

		// Clearing the stages sends the next run back to the first stage.
		m_eMode = bComplete ? ETutorialMode.Complete : ETutorialMode.TapJump;
	}

	//_____________________________________________________
	public void OnGameStarted()
	{
		m_bIsRunning = true;
		// Places the set piece of the stage reached so far. For example, a player who lost during
		// Duck gets the duck set piece again.
		StartStage(m_eMode);
	}

	//_____________________________________________________
	public void OnGameOver()
	{
		m_bIsRunning = false;
		m_bIsGameplayPaused = false;
		MonoSingleton<GameManager>.Instance.MiniGame.IsTutorialMode = false;

		// This moves the current set piece into m_PassedSetPiece, and the block below destroys it
		// at once, so no set piece outlives the round.
		PlaceSetPiece(null);
		if (m_PassedSetPiece != null)
		{
			Destroy(m_PassedSetPiece.gameObject);
			m_PassedSetPiece = null;
		}

		HidePrompt();
	}

	//_____________________________________________________
	private void StartStage(ETutorialMode eMode)
	{
		GameManager gameManager = MonoSingleton<GameManager>.Instance;
		m_eMode = eMode;

		switch (m_eMode)
		{
			case ETutorialMode.TapJump:
			{
				PlaceSetPiece(gameManager.GameRefs.TapJumpTutorialPrefab);
				break;
			}
			case ETutorialMode.HighJump:
			{
				PlaceSetPiece(gameManager.GameRefs.HighJumpTutorialPrefab);
				break;
			}
			case ETutorialMode.Duck:
			{
				PlaceSetPiece(gameManager.GameRefs.DuckTutorialPrefab);
				break;
			}
			case ETutorialMode.Boost:
			{
				PlaceSetPiece(gameManager.GameRefs.BoostTutorialPrefab);
				break;
			}
			case ETutorialMode.MiniGame:
			{
				PlaceSetPiece(null);
				gameManager.MiniGame.IsTutorialMode = true;
				gameManager.MiniGame.StartMiniGameTimer(gameManager.GameStats.TutorialMiniGameTimer);
				break;
			}
			case ETutorialMode.Complete:
			{
				// The run is over here. The completion prompt closes itself after the delay.
				m_bIsRunning = false;
				ShowPrompt(LocalizationManager.EStringId.TUT_COMPLETE);
				// Invoke finds HidePrompt by its name, so renaming that method stops the delayed
				// hide without any compile error.
				Invoke("HidePrompt", gameManager.GameStats.CloseTutorialSuccessDialogueDelay);
				break;
			}
		}
	}

	//_____________________________________________________
	private void CompleteStage()
	{
		SaveLoadManager saveLoadManager = MonoSingleton<SaveLoadManager>.Instance;

		switch (m_eMode)
		{
			case ETutorialMode.TapJump:
			{
				saveLoadManager.IsTapJumpTutorialComplete = true;
				break;
			}
			case ETutorialMode.HighJump:
			{
				saveLoadManager.IsHighJumpTutorialComplete = true;
				break;
			}
			case ETutorialMode.Duck:
			{
				saveLoadManager.IsDuckTutorialComplete = true;
				break;
			}
			case ETutorialMode.Boost:
			{
				saveLoadManager.IsBoostTutorialComplete = true;
				break;
			}
			case ETutorialMode.MiniGame:
			{
				saveLoadManager.IsMiniGameTutorialComplete = true;
				// The mini game is the last stage, so finishing it also marks the whole tutorial
				// done.
				saveLoadManager.IsEntireTutorialComplete = true;
				break;
			}
		}

		// Saved before the next stage starts, so a finished stage stays done even if the round
		// ends straight after.
		saveLoadManager.SaveData();
		// For example, Boost + 1 starts MiniGame, and MiniGame + 1 starts Complete.
		StartStage(m_eMode + 1);
	}

	//_____________________________________________________
	// The current set piece is passed (destroyed once off screen left) and the new one, if any, placed a
	// screen's width ahead of the lead sheep, so that it comes in from the right.
	private void PlaceSetPiece(GameObject prefab)
	{
		if (m_PassedSetPiece != null)
			Destroy(m_PassedSetPiece.gameObject);

		m_PassedSetPiece = m_SetPiece;
		m_SetPiece = null;
		m_bIsSetPieceReached = false;

		if (prefab == null)
			return;

		// orthographicSize * aspect is half the view's width, so doubling it places the piece a
		// full view ahead. For example, size 5 and aspect 1.6 give 16 units past the player. Y and
		// Z come from the prefab.
		float fPosX = MonoSingleton<GameManager>.Instance.Player.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect * 2f;
		GameObject setPieceGO = (GameObject)Instantiate(prefab, new Vector3(fPosX, prefab.transform.position.y, prefab.transform.position.z), Quaternion.identity);
		m_SetPiece = setPieceGO.GetComponent<TutorialSetPiece>();
	}

	//_____________________________________________________
	public void OnSetPieceTriggerEnter(TutorialSetPiece setPiece)
	{
		// Ignores the passed piece's trigger and any repeat hit on the current one.
		if (setPiece != m_SetPiece || m_bIsSetPieceReached)
			return;

		m_bIsSetPieceReached = true;

		// Both the flag and the game pause; OnPlayerMove clears both when the stage's move
		// arrives.
		m_bIsGameplayPaused = true;
		EventManager.PauseGame();

		ShowPrompt(s_StagePromptIds[(int)m_eMode]);
	}

	//_____________________________________________________
	private void OnGameEvent(EGameEventId eEventId)
	{
		switch (eEventId)
		{
			case EGameEventId.MiniGameEnded:
			{
				// Tutorial mode is switched off before CompleteStage moves on to Complete.
				if (m_bIsRunning && m_eMode == ETutorialMode.MiniGame)
				{
					MonoSingleton<GameManager>.Instance.MiniGame.IsTutorialMode = false;
					CompleteStage();
				}
				break;
			}
		};
	}
	#endregion

	#region Player Moves
	//_____________________________________________________
	public bool OnPlayerTapJump()
	{
		return OnPlayerMove(ETutorialMode.TapJump);
	}

	//_____________________________________________________
	public bool OnPlayerHighJump()
	{
		return OnPlayerMove(ETutorialMode.HighJump);
	}

	//_____________________________________________________
	public bool OnPlayerDuck()
	{
		return OnPlayerMove(ETutorialMode.Duck);
	}

	//_____________________________________________________
	public bool OnPlayerBoost()
	{
		return OnPlayerMove(ETutorialMode.Boost);
	}

	//_____________________________________________________
	// With no prompt up the move goes straight to the player. At a prompt only the stage's move is taken:
	// it resumes the run and is made; if it could not be made the stage's set piece is placed again.
	private bool OnPlayerMove(ETutorialMode eMove)
	{
		if (!m_bIsGameplayPaused)
			return DoMove(eMove);

		// At a prompt, a move other than the stage's is refused and reported as not done.
		if (eMove != m_eMode)
			return false;

		HidePrompt();
		m_bIsGameplayPaused = false;
		EventManager.ResumeGame();

		bool bIsMoveDone = DoMove(eMove);

		// A failed move starts the same stage again: the old piece becomes the passed one and a
		// fresh one comes in from the right.
		if (!bIsMoveDone)
			StartStage(m_eMode);
		else if (m_eMode != ETutorialMode.Boost)
			CompleteStage();

		return bIsMoveDone;
	}

	//_____________________________________________________
	private bool DoMove(ETutorialMode eMove)
	{
		GameManager gameManager = MonoSingleton<GameManager>.Instance;

		switch (eMove)
		{
			case ETutorialMode.TapJump:
				return gameManager.Player.DoTapJump();
			case ETutorialMode.HighJump:
				return gameManager.Player.DoHighJump();
			case ETutorialMode.Duck:
				return gameManager.Player.DoDuck();
			// Only OnPlayerBoost passes a mode this switch has no case for, so the default starts
			// the boost.
			default:
				return gameManager.StartBoost();
		}
	}

	//_____________________________________________________
	// The boost stage ends when the boost that the player started at its prompt runs out
	public void OnBoostComplete()
	{
		if (m_bIsRunning && m_eMode == ETutorialMode.Boost)
			CompleteStage();
	}

	//_____________________________________________________
	// Shown without pausing, until the throttle is full or the next prompt replaces it
	public void OnBoostCollectGreenMessageTriggerEnter()
	{
		// Shown only during the boost stage of a run and before its set piece is reached, so it
		// never replaces the boost prompt.
		if (!m_bIsRunning || m_eMode != ETutorialMode.Boost || m_bIsSetPieceReached)
			return;

		ShowPrompt(LocalizationManager.EStringId.TUT_COLLECT_GREEN);
		m_bIsCollectGreenShown = true;
	}
	#endregion

	#region Mini Game
	//_____________________________________________________
	public void OnMiniGameShowSigns()
	{
		ShowPrompt(LocalizationManager.EStringId.TUT_TRUMPER_WATCH_SIGNS);
	}

	//_____________________________________________________
	public void OnMiniGameSignsComplete()
	{
		ShowPrompt(LocalizationManager.EStringId.TUT_TRUMPER_REPEAT_SEQUENCE);
	}

	//_____________________________________________________
	public void OnMiniGameShowSuccess()
	{
		ShowPrompt(LocalizationManager.EStringId.TUT_MINI_GAME_SUCCESS);
		Invoke("HidePrompt", MonoSingleton<GameManager>.Instance.GameStats.CloseTutorialSuccessDialogueDelay);
	}
	#endregion

	#region Prompt
	//_____________________________________________________
	private void ShowPrompt(LocalizationManager.EStringId eTextId)
	{
		// Cancels a pending delayed hide, such as the one from a success prompt, so it cannot
		// close this new prompt early.
		CancelInvoke("HidePrompt");
		// Cleared so the throttle check in Update does not hide a prompt other than the
		// collect-green one.
		m_bIsCollectGreenShown = false;

		GUIManager guiManager = MonoSingleton<GUIManager>.Instance;
		// The help menu is loaded before its handler gets the title and text, and is shown last.
		guiManager.LoadInMenu(GUIManager.Menus.help);
		guiManager.HandlerHelp.SetInfoTitle(MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.HOW_TO_PLAY));
		guiManager.HandlerHelp.SetInfoText(MonoSingleton<LocalizationManager>.Instance.GetText(eTextId));
		guiManager.ShowMenu(GUIManager.Menus.help);
	}

	//_____________________________________________________
	private void HidePrompt()
	{
		// Cancels a pending delayed hide, so hiding directly leaves no Invoke queued.
		CancelInvoke("HidePrompt");
		m_bIsCollectGreenShown = false;

		MonoSingleton<GUIManager>.Instance.HideMenu(GUIManager.Menus.help);
	}
	#endregion
}
