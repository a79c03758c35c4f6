/*
 * Runs a repeating memory mini game as a state machine that Update steps each frame. A countdown
 * in TimerRunning fires the timer-expired callback, and StartMiniGame then zooms the camera and
 * shows a random sequence of up and down signs. The player must repeat the signs with duck and
 * jump inputs, and each answer triggers a trumper grab. External notifications
 * (OnGrabberRetracted, OnPlayerCaptured) advance or end the sequence; the camera pans back, and
 * OnComplete reports win or loss, returns to Idle and restarts the countdown. The swipe list, sign
 * counter and level index into the GameStats arrays are shared across these steps.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MiniGame : MonoBehaviour
{
    /// <summary>
    /// Max serves as the count of real directions when a random sign is picked, so Up and Down must
    /// stay first. None means no swipe is expected.
    /// </summary>
    public enum ESignpostType
    {
        Up,
        Down,
        Max,
        None
    }

    /// <summary>
    /// Only Awake, ChangeState and ForceStopMiniGame assign the state; Update dispatches per-frame
    /// work on it.
    /// </summary>
    private enum EState
    {
        Idle,
        TimerRunning,
        WaitingToStart,     // delayed before the mini game effects take place
        PanToStart,         // pan the camera over to the static trumpter and zoom in

        ShowSigns,
        PlayerSwipes,
        PlayerSwipesComplete,
        PanToEnd,
        Max,
        None,       // no state
    }

    // delegates
    public delegate void OnMiniGameComplete(PlayerController player, bool bWon);
    public delegate void OnMiniGameTimerExpiredCallback();

    private EState m_eState = EState.None;

    //-----------------------------------------------------------------
    // - Props   -
    public bool IsTutorialMode
    {
        set { m_bIsTutorialMode = value; }
    }

    public bool IsRunning
    {
        // True in every state except Idle, TimerRunning and WaitingToStart, so it covers signs,
        // swipes and the pan back. Capture and retract notifications are ignored while it is
        // false.
        get { return m_eState != EState.Idle && m_eState != EState.TimerRunning && m_eState != EState.WaitingToStart; }
    }

    public bool IsWaitingToStart
    {
        get { return m_eState == EState.WaitingToStart; }
    }

    //-----------------------------------------------------------------
    // - Game Methods -

    private void Awake()
    {
        // Needs the GameManager singleton with its camera target and stats to exist before this
        // Awake. The reaction duration is read once here, so later stat changes do not affect it.
        m_CameraTarget = MonoSingleton<GameManager>.Instance.CameraTarget.gameObject.transform;
        m_GameStats = MonoSingleton<GameManager>.Instance.GameStats;
        m_eState = EState.Idle;

        m_SwipeOrder = new List<ESignpostType>();
        m_fReactionDuration = m_GameStats.MiniGameReactionTime;
    }

    private void Start()
    {
        // The number of levels is the length of the per-level sign count array; OnComplete caps
        // the level index against it.
        m_nMaxMiniGameNumber = m_GameStats.MiniGameNumSigns.Length;
        m_fPauseBetweenSignsDuration = m_GameStats.MiniGameSignSwapDuration;
    }

    private bool HelpMenuEnabled()
    {
        // The help menu is shown only outside tutorial mode.
        if (m_bIsTutorialMode)
            return false;

        return true;
    }

    /// <summary>
    /// Ignores a change to the current state. Otherwise it runs the leave step for the old state,
    /// then the enter step for the new one, and only then stores it, so enter code still sees the
    /// old m_eState.
    /// </summary>
    private void ChangeState(EState eState)
    {
        if (m_eState == eState)
            return;

        // clean up what we're doing
        switch (m_eState)
        {
            case EState.Idle:
                {
                    break;
                }
            case EState.TimerRunning:
                {

                    break;
                }
            case EState.PanToStart:
                {
                    break;
                }
            case EState.ShowSigns:
                {
                    break;
                }
            case EState.PlayerSwipes:
                {
                    // Leaving either swipe state hides the help menu shown on entering ShowSigns
                    // or PlayerSwipes.
                    if (HelpMenuEnabled())
                        MonoSingleton<GUIManager>.Instance.HideMenu(GUIManager.Menus.help);

                    break;
                }
            case EState.PlayerSwipesComplete:
                {
                    if (HelpMenuEnabled())
                        MonoSingleton<GUIManager>.Instance.HideMenu(GUIManager.Menus.help);

                    break;
                }
            case EState.PanToEnd:
                {
                    break;
                }
        }

        switch (eState)
        {
            case EState.Idle:
                {
                    // Clears the tracked player and the capture count, so the next round counts as
                    // a win unless a capture happens.
                    m_Player = null;
                    m_nNumSheepCaptured = 0;
                    break;
                }
            case EState.TimerRunning:
                {
                    m_TrumperAnim = MonoSingleton<GameManager>.Instance.Trumper.AnimController;
                    // The countdown length comes from the last StartMiniGameTimer call.
                    m_fTimeUntilGameStarts = m_fTimerDuration;

                    break;
                }
            case EState.ShowSigns:
                {
                    if(HelpMenuEnabled())
                    {
                        // Loading the help menu here caches m_HelpMenu, which the PlayerSwipes
                        // enter step reuses. Outside tutorial mode, ShowSigns must therefore be
                        // entered before PlayerSwipes.
                        MonoSingleton<GUIManager>.Instance.LoadInMenu(GUIManager.Menus.help);
                        m_HelpMenu = MonoSingleton<GUIManager>.Instance.HandlerHelp;
                        m_HelpMenu.SetInfoTitle(MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.HOW_TO_PLAY));
                        m_HelpMenu.SetInfoText(MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.TUT_TRUMPER_WATCH_SIGNS));
                        MonoSingleton<GUIManager>.Instance.ShowMenu(GUIManager.Menus.help);
                    }

                    // Sign count for the current level: for example, an array of {3, 4, 5} with
                    // index 1 gives four signs.
                    m_nNumSignsRemaining = m_GameStats.MiniGameNumSigns[m_nCurrentMiniGameIndex];
                    break;
                }
            // Entering the swipe phase is the only place in this class that enables input and arms
            // the reaction countdown; in tutorial mode UpdateReactionTimer skips the countdown.
            case EState.PlayerSwipes:
                {
                    if (HelpMenuEnabled())
                    {
                        m_HelpMenu.SetInfoTitle(MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.HOW_TO_PLAY));
                        m_HelpMenu.SetInfoText(MonoSingleton<LocalizationManager>.Instance.GetText(LocalizationManager.EStringId.TUT_TRUMPER_REPEAT_SEQUENCE));
                        MonoSingleton<GUIManager>.Instance.ShowMenu(GUIManager.Menus.help);
                    }

                    // enable player input
                    MonoSingleton<GameManager>.Instance.Input.IsEnabled = true;

                    // start reaction timer
                    m_fReactionTimer = m_fReactionDuration;

                    break;
                }
            case EState.PlayerSwipesComplete:
                {
                    break;
                }
            case EState.PanToEnd:
                {
                    // StopMiniGame starts the pan back with OnCameraPanToEndPositionComplete as
                    // its finish callback, which decides the result and returns to Idle.
                    StopMiniGame();
                    break;
                }
        }

        m_eState = eState;
    }

    // Update is called once per frame
    void Update()
    {
        float fDeltaTime = Time.deltaTime;

        switch (m_eState)
        {
            // Idle returns early. WaitingToStart, PanToStart, PlayerSwipesComplete and PanToEnd
            // have no per-frame work and wait for external calls.
            case EState.Idle:
                {
                    return;
                }
            case EState.TimerRunning:
                {
                    UpdateTimer(fDeltaTime);
                    break;
                }
            case EState.PanToStart:
                {
                    break;
                }
            case EState.ShowSigns:
                {
                    UpdateShowSigns(fDeltaTime);
                    break;
                }
            case EState.PlayerSwipes:
                {
                    UpdateReactionTimer(fDeltaTime);
                    break;
                }
            case EState.PanToEnd:
                {
                    break;
                }
        }
    }

    private void UpdateTimer(float fDeltaTime)
    {
        // The positive guard plus the clamp to zero make the expiry fire once. Without a
        // registered timer-expired callback, the state stays TimerRunning with the timer at zero.
        // The state switches to WaitingToStart before the callback runs, so anything the callback
        // calls sees that state.
        if (m_fTimeUntilGameStarts > 0.0f)
        {
            m_fTimeUntilGameStarts -= fDeltaTime;

            if (m_fTimeUntilGameStarts <= 0.0f)
            {
                m_fTimeUntilGameStarts = 0.0f;

                if (m_OnMiniGameTimerExpiredCallback != null)
                {
                    ChangeState(EState.WaitingToStart);
                    m_OnMiniGameTimerExpiredCallback();
                }
            }
        }
    }

    private void UpdateReactionTimer(float fDeltaTime)
    {
        // Disable the reaction timer during the tutorial
        if (m_bIsTutorialMode)
            return;

        // Counts down only while positive. OnPlayerInput zeroes it while a grab plays and
        // OnGrabberRetracted rearms it, so a timeout can only occur while an answer is awaited.
        if (m_fReactionTimer > 0.0f)
        {
            m_fReactionTimer -= fDeltaTime;

            if (m_fReactionTimer <= 0.0f)
            {
                // On timeout, input is disabled and the grab is made with success true, the same
                // as for a wrong answer.
                m_fReactionTimer = 0.0f;

                // disable player input
                MonoSingleton<GameManager>.Instance.Input.IsEnabled = false;

                // out of time, so trumper wins
                DoTrumperGrab(ESignpostType.Down, true);
            }
        }
    }

    private void UpdateShowSigns(float fDeltaTime)
    {
        // The first expiry after InitialiseGameSettings only ends the initial wait, since no sign
        // is showing yet. Each later expiry hides the current sign and either shows the next one
        // or, when none remain, starts the swipe phase. For example, with three signs: wait, sign
        // 1, pause, sign 2, pause, sign 3, then PlayerSwipes.
        if (m_fShowSignTimer > 0.0f)
        {
            m_fShowSignTimer -= fDeltaTime;

            if (m_fShowSignTimer <= 0.0f)
            {
                m_fShowSignTimer = 0.0f;
                m_Player.ShowMiniGameSign(false);

                // if there are no more signs to show...
                if (m_nNumSignsRemaining == 0)
                {
                    // Show finished so let the tutorial manager know
                    if (m_bIsTutorialMode)
                        MonoSingleton<TutorialManager>.Instance.OnMiniGameSignsComplete();

                    // start swipe game
                    ChangeState(EState.PlayerSwipes);
                }
                else
                {
                    // The pause flag is set after the first sign, so later signs come through the
                    // coroutine. While it waits the timer is zero and this method does nothing.
                    if (m_bPauseBetweenSigns)
                    {
                        StartCoroutine(PauseBetweenSignsCoroutine());
                    }
                    else
                    {
                        if (HelpMenuEnabled())
                            MonoSingleton<GUIManager>.Instance.HideMenu(GUIManager.Menus.help);

                        ShowSign();
                    }
                }
            }
        }
    }

    IEnumerator PauseBetweenSignsCoroutine()
    {
        // Uses the pause duration read in Start; ForceStopMiniGame stops this coroutine.
        yield return new WaitForSeconds(m_fPauseBetweenSignsDuration);
        ShowSign();
    }

    private void ShowSign()
    {
        // The int overload of Random.Range excludes its upper bound, so this yields only Up or
        // Down.
        ESignpostType eType = (ESignpostType)UnityEngine.Random.Range(0, (int)ESignpostType.Max);

        // Each shown sign is appended, so the list holds the sequence the player must repeat in
        // order.
        m_SwipeOrder.Add(eType);

        m_Player.SetMiniGameSign(eType);
        m_Player.ShowMiniGameSign(true);

        m_nNumSignsRemaining--;

        // Sets the flag so that every sign after the first is preceded by a pause, and restarts
        // the display timer for the current level.
        m_bPauseBetweenSigns = true;
        m_fShowSignTimer = m_GameStats.MiniGameSignDisplayDuration[m_nCurrentMiniGameIndex];
    }

    //-----------------------------------------------------------------

    public void InitialiseCallbacks(OnMiniGameTimerExpiredCallback miniGameStartCallback, OnMiniGameComplete miniGameCompleteCallback)
    {
        // ForceStopMiniGame clears the complete callback, so it must be registered again after a
        // forced stop; the timer-expired callback is kept.
        m_OnCompleteCallback = miniGameCompleteCallback;
        m_OnMiniGameTimerExpiredCallback = miniGameStartCallback;
    }

    public void ResetMiniGameCount()
    {
        m_nCurrentMiniGameIndex = 0;
    }

    /// <summary>
    /// Ignored unless Idle, so a running game or countdown is not restarted.
    /// </summary>
    public void StartMiniGameTimer(float fTimer)
    {
        // only start the mini game if we're sat in idle
        if(m_eState == EState.Idle)
        {
            m_fTimerDuration = fTimer;

            ChangeState(EState.TimerRunning);
        }
    }

    /// <summary>
    /// Returns the head of the swipe list, the next expected direction, only during the swipe
    /// phase.
    /// </summary>
    public ESignpostType GetCurrentSwipeDirection()
    {
        if (m_eState != EState.PlayerSwipes)
            return ESignpostType.None;

        if (m_SwipeOrder.Count == 0)
            return ESignpostType.None;

        return m_SwipeOrder[0];
    }

    public void OnDuckStarted()
    {
        OnPlayerInput(ESignpostType.Down);
    }

    public void OnJumpStarted()
    {
        OnPlayerInput(ESignpostType.Up);
    }

    private void OnPlayerInput(ESignpostType eType)
    {
        // Input is ignored outside the swipe phase, when no signs are left, or once a player has
        // been captured.
        if (m_eState != EState.PlayerSwipes)
            return;

        if (m_SwipeOrder.Count == 0)
            return;

        if (m_nNumSheepCaptured > 0)
            return;

        if (HelpMenuEnabled())
            MonoSingleton<GUIManager>.Instance.HideMenu(GUIManager.Menus.help);

        // Zeroing the reaction timer stops the timeout while the grab plays; OnGrabberRetracted
        // rearms it if signs remain.
        m_fReactionTimer = 0.0f;

        // A matching input grabs with success false, and a mismatch grabs with success true. In
        // tutorial mode a wrong input returns before the head is removed, so the same direction
        // must still be entered.
        if (m_SwipeOrder[0] == eType)
        {
            // correct swipe
            DoTrumperGrab(eType, false);
        }
        else
        {
            // Track input disabled during tutorials so skip this
            if (m_bIsTutorialMode)
                return;

            // incorrect swipe
            DoTrumperGrab(eType, true);
        }

        // Consumes the answered sign. Emptying the list moves to PlayerSwipesComplete, where the
        // game waits for the retract or capture notification.
        m_SwipeOrder.RemoveAt(0);

        if (m_SwipeOrder.Count == 0)
            ChangeState(EState.PlayerSwipesComplete);
    }

    private void DoTrumperGrab(ESignpostType eType, bool bSuccessfulGrab)
    {
        // The direction is not used; only the success flag and the GameManager's player are passed
        // to the trumper animation.
        m_TrumperAnim.ExtendToPlayer(MonoSingleton<GameManager>.Instance.Player, bSuccessfulGrab);
    }

    private void OnComplete(bool bWon)
    {
        // Tutorial mode sends an event instead of advancing the level or invoking the complete
        // callback.
        if (m_bIsTutorialMode)
        {
            EventManager.SendGameEvent(EGameEventId.MiniGameEnded);
        }
        else
        {
            // increment current minigame
            m_nCurrentMiniGameIndex++;

            // cap current minigame
            if (m_nCurrentMiniGameIndex >= m_nMaxMiniGameNumber)
                m_nCurrentMiniGameIndex = Mathf.Max(0, m_nMaxMiniGameNumber - 1);

            // The level index has just been capped: with three levels it goes 0, 1, 2 and then
            // stays 2, and with none it stays 0. The callback receives m_Player before the Idle
            // change below clears it.
            if (m_OnCompleteCallback != null)
                m_OnCompleteCallback(m_Player, bWon);
        }

        // Returning to Idle lets the StartMiniGameTimer call below pass its Idle check and start
        // the countdown for the next game.
        ChangeState(EState.Idle);

        StartMiniGameTimer(m_GameStats.MiniGameTimer);
    }

    //-----------------------------------------------------------------
    // - Game Methods -

    public void StartMiniGame(PlayerController player)
    {
        // Sets up the round, disables input until the swipe phase, and moves straight on to
        // showing signs.
        m_Player = player;

        // Cache initial camera Target x-position so we know where to pan back to  
        InitialiseGameSettings();

        MonoSingleton<GameManager>.Instance.Input.IsEnabled = false;
        MonoSingleton<GameManager>.Instance.Trumper.EnterMiniGame();

        PanToStart();

        MonoSingleton<GameManager>.Instance.GameCamera.ZoomTo(m_GameStats.MiniGameZoomSize, false);
    }

    private void InitialiseGameSettings()
    {
        m_fCachedCameraPositionX = m_CameraTarget.position.x;

        // Arms the initial wait before the first sign with the current level's display duration.
        // The pause flag is cleared so that the first sign appears without the coroutine.
        m_fShowSignTimer = m_GameStats.MiniGameSignDisplayDuration[m_nCurrentMiniGameIndex];
        m_bPauseBetweenSigns = false;

        m_nNumSheepCaptured = 0;
        m_SwipeOrder.Clear();

        MonoSingleton<GameManager>.Instance.Trumper.AnimController.SetPosState(TrumperAnimController.PositionState.low);
    }

    private void PanToStart()
    {
        MonoSingleton<GameManager>.Instance.CameraTarget.PanToViewportOffset(m_GameStats.MiniGameViewportCamPosX, m_GameStats.MiniGameStartCameraPanSpeed, iTween.EaseType.easeInQuad, null);
        // The pan starts without a finish callback, and the start handler is called at once, so
        // signs begin without waiting for the pan to finish.
        OnCameraPanToStartPositionComplete();
    }

    private void PanToEnd()
    {
        MonoSingleton<GameManager>.Instance.CameraTarget.PanToViewportOffset(m_GameStats.DefaultCameraTrackOffsetX, m_GameStats.MiniGameStartCameraPanSpeed, iTween.EaseType.easeInQuad, null);
        OnCameraPanToEndPositionComplete();
    }

    public void OnPlayerCaptured()
    {
        // Any capture makes the result a loss and blocks further input. m_Player is replaced with
        // the player the GameManager tracks, and that player is what the complete callback
        // receives.
        ++m_nNumSheepCaptured;
        m_Player = MonoSingleton<GameManager>.Instance.PlayerToTrack;

        if (IsRunning)
            ChangeState(EState.PanToEnd);
    }

    public void OnGrabberRetracted()
    {
        // Once every sign has been answered, the game pans back; otherwise the reaction countdown
        // restarts for the next sign.
        if (IsRunning)
        {
            if (m_SwipeOrder.Count == 0)
            {
                if (m_bIsTutorialMode)
                    MonoSingleton<TutorialManager>.Instance.OnMiniGameShowSuccess();

                ChangeState(EState.PanToEnd);
            }
            else
            {
                // if there are more to do, reset the reaction timer
                m_fReactionTimer = m_fReactionDuration;
            }
        }
    }


    /// <summary>
    /// Also reached through ChangeState(PanToEnd). The pan's finish callback ends the round through
    /// OnCameraPanToEndPositionComplete.
    /// </summary>
    public void StopMiniGame()
    {
        MoveTrumperOffScreen();

        MonoSingleton<GameManager>.Instance.CameraTarget.PanToViewportOffset(m_GameStats.DefaultCameraTrackOffsetX, m_GameStats.MiniGameStartCameraPanSpeed, iTween.EaseType.easeInQuad, OnCameraPanToEndPositionComplete);
        MonoSingleton<GameManager>.Instance.GameCamera.ZoomTo(MonoSingleton<GameManager>.Instance.GameCamera.AspectHandler.DefaultSize, true);
    }

    private void MoveTrumperOffScreen()
    {
        MonoSingleton<GameManager>.Instance.Trumper.ExitMiniGame();
    }

    private void StartGrabTimer()
    {
        m_fTimeUntilGrab = m_fGrabDelay;

        // randomise high/low grab
        m_bGrabHigh = (UnityEngine.Random.Range(0, 2) == 0) ? true : false;

        if (m_bGrabHigh)
        {
            m_TrumperAnim.SetPosState(TrumperAnimController.PositionState.high);
        }
        else
        {
            m_TrumperAnim.SetPosState(TrumperAnimController.PositionState.low);
        }
    }

    public void OnCameraPanToStartPositionComplete()
    {
        ChangeState(EState.ShowSigns);

        if (m_bIsTutorialMode)
            MonoSingleton<TutorialManager>.Instance.OnMiniGameShowSigns();
    }

    public void OnCameraPanToEndPositionComplete()
    {
        // Won only when no capture was recorded during the round.
        bool bWon = (m_nNumSheepCaptured == 0) ? true : false;

        OnComplete(bWon);
    }

    public void ForceStopMiniGame()
    {
        // Sets Idle directly rather than through ChangeState, so no leave or enter steps run, and
        // resets the level index to 0.
        if (m_eState != EState.Idle)
        {
            StopAllCoroutines();

            m_Player = null;

            m_fTimeUntilGameStarts = 0.0f;
            m_fShowSignTimer = 0.0f;

            m_fTimeUntilGameStarts = 0.0f;
            m_fTimeUntilGrab = 0.0f;

            m_nCurrentMiniGameIndex = 0;

            m_OnCompleteCallback = null;

            m_eState = EState.Idle;

            m_fReactionTimer = 0.0f;

            MonoSingleton<GameManager>.Instance.GameCamera.ZoomTo(MonoSingleton<GameManager>.Instance.GameCamera.AspectHandler.DefaultSize, true);
        }
    }

    //-----------------------------------------------------------------
    // - Vars -

    // delegate callbacks
    private OnMiniGameComplete m_OnCompleteCallback;
    private OnMiniGameTimerExpiredCallback m_OnMiniGameTimerExpiredCallback;

    private PlayerController m_Player;

    private float m_fTimeUntilGameStarts;

    private Transform m_CameraTarget;
    private float m_fCachedCameraPositionX; // used to place it back after minigame

    private GameStats m_GameStats;
    private TrumperAnimController m_TrumperAnim;

    [SerializeField]
    private float m_fGrabDelay;
    private float m_fTimeUntilGrab;

    private bool m_bGrabHigh;

    // minigames
    private int m_nCurrentMiniGameIndex;
    private int m_nMaxMiniGameNumber;

    // general
    private float m_fShowSignTimer;
    private float m_fPauseBetweenSignsDuration;
    private bool m_bPauseBetweenSigns;
    private int m_nNumSignsRemaining;
    private int m_nNumSheepCaptured;

    // timer
    private float m_fTimerDuration;

    // reaction timer
    private float m_fReactionDuration;
    /// <summary>
    /// Counts down from m_fReactionDuration; zero means no timeout is pending.
    /// </summary>
    private float m_fReactionTimer;

    // signs
    private List<ESignpostType> m_SwipeOrder;

    /// <summary>
    /// Cached when ShowSigns is entered outside tutorial mode.
    /// </summary>
    private Handler_HelpMenu m_HelpMenu = null;
    private bool m_bIsTutorialMode = false;
}
