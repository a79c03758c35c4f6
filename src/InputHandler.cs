using System;
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    private static int PLAYER_POSITION_CACHE_SIZE = 5000;
    private bool m_bIsTouching;
    private bool m_bIsTouchProcessed;
    private bool m_bIsTapJump;
    private bool m_bIsHighJump;
    private bool m_bIsDuck;
    private bool m_bIsBoost;
    private float m_fTouchDuration;
    private Vector2 m_fv2StartTouchPosition;
    private Vector2 m_fv2CurrentTouchPosition;
    private bool m_bDebugEnabled;

    private int m_nCurrentPlayerPositionIndex;

    private GameManager m_GameManager;
    private GameStats m_GameStats;
    private TutorialManager m_TutorialManager;

    private int m_nCurrentTouchIndex = -1; // temp hack for iPhone touch
    public bool IsEnabled
    {
        get { return m_bIsEnabled; }
        set
        {
            if (!value)
            {
                ResetTouch();
            }
            
            m_bIsEnabled = value;
        }
    }
    private bool m_bIsEnabled = true;

    private InputDataBuffer m_InputDataBuffer;
    private bool m_bIsGamePaused;

    private UnityEngine.Object thisLock = new UnityEngine.Object();

    private void Awake()
    {
        InitialiseInputDataBuffer();
    }

    public void InitialiseInputDataBuffer()
    {
        m_InputDataBuffer = new InputDataBuffer(PLAYER_POSITION_CACHE_SIZE);
    }

    // Use this for initialization
	private void Start ()
	{
	    m_GameManager = GameManager.Instance;
        m_GameStats = m_GameManager.GameStats;
        m_TutorialManager = TutorialManager.Instance;

        if (m_bDebugEnabled)
        {
            Debug.Log("m_GameStats.MinDuckSwipeDistanceSqr: " + m_GameStats.MinDuckSwipeDistanceSqr);
            Debug.Log("m_GameStats.MinHighJumpSwipeDistanceSqr: " + m_GameStats.MinHighJumpSwipeDistanceSqr);
            Debug.Log("m_GameStats.MinSprintSwipeDistanceSqr: " + m_GameStats.MinSprintSwipeDistanceSqr);
        }

        ResetTouch();
	}

    void OnDestroy()
    {

    }

    public void ClearInputData()
    {
        m_InputDataBuffer.Clear();
        ResetTouch();
    }

	// Update is called once per frame
	private void Update ()
	{
        if (m_TutorialManager.IsTutorialComplete())
        {
            if (m_bIsGamePaused)
                return;

            if (!m_GameManager.IsGameRunning())
                return;

            CachePlayerInput();
            UpdateFlockInputData();
        }
        else
        {
            if (!m_TutorialManager.IsRunning)
                return;

            if (!m_GameManager.IsGameRunning())
                return;

            if (!m_TutorialManager.IsGameplayPaused && !m_bIsGamePaused)
            {
                CachePlayerInput();
                UpdateFlockInputData();
            }

            if (!m_TutorialManager.IsInputEnabled)
                return;
        }

        if (!m_bIsEnabled)
            return;

        UpdateDevice();
	}

    private void UpdateEditor()
    {

        if (Input.GetButtonDown("Jump"))
        {
            if (TutorialManager.Instance.IsRunning)
            {
                TutorialManager.Instance.OnPlayerTapJump();
            }
            else
            {
                GameManager.Instance.Player.DoTapJump();
            }
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            if (TutorialManager.Instance.IsRunning)
            {
                TutorialManager.Instance.OnPlayerDuck();
            }
            else
            {
                GameManager.Instance.Player.DoDuck();
            }
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (TutorialManager.Instance.IsRunning)
            {
                TutorialManager.Instance.OnPlayerHighJump();
            }
            else
            {
                GameManager.Instance.Player.DoHighJump();
            }
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (TutorialManager.Instance.IsRunning)
            {
                TutorialManager.Instance.OnPlayerBoost();
            }
            else
            {
                GameManager.Instance.StartBoost();
            }
        }
    }

    private void UpdateDevice()
    {
        int nCurrentTouchCount = Input.touchCount;
        if (nCurrentTouchCount == 0)
            return;

        Touch touch = Input.GetTouch(0);
        for (int i = 0; i < nCurrentTouchCount; i++)
        {
            touch = Input.GetTouch(i);

            // First time touch
            if (m_nCurrentTouchIndex == -1)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    m_nCurrentTouchIndex = touch.fingerId;
                    OnTouchBegan(touch);
                    return;
                }
                else
                {
                    // Not a valid touch
                    return;
                }
            }
            // valid touch registered, ignore others
            else if (touch.fingerId == m_nCurrentTouchIndex)
            {
                break;
            }
            // This condition is only true if the finger is lifted and another pressed within a couple of frames, getting it wrong
            // In any other situation it should wait to get the correct finger before recognising a touch
            else if (nCurrentTouchCount == 1) 
            {
                m_nCurrentTouchIndex = touch.fingerId;
                break;
            }
        }

        switch (touch.phase)
        {
            case TouchPhase.Began:
                {
                    // The tracked finger lifted while input was not read, and a new touch took its
                    // id or is the only one: it begins here
                    OnTouchBegan(touch);
                    break;
                }
            case TouchPhase.Canceled:
                {
                    m_nCurrentTouchIndex = -1;
                    OnTouchEnded(touch);
                    break;
                }
            case TouchPhase.Ended:
                {
                    m_nCurrentTouchIndex = -1;
                    OnTouchEnded(touch);
                    break;
                }
            case TouchPhase.Moved:
                {
                    OnTouchMoved(touch);
                    break;
                }
            case TouchPhase.Stationary:
                {
                    OnTouchStationary(touch);
                    break;
                }
            default:
                {
                    throw new Exception("Unexpected TouchPhase state " + touch.phase);
                }
        }
    }

    public void OnGamePaused()
    {
        m_bIsGamePaused = true;
        ResetTouch();
    }

    public void OnGameResumed()
    {
        m_bIsGamePaused = false;
    }

    private void CachePlayerInput()
    {
        m_InputDataBuffer.AddInputData(m_GameManager.Player.InputData);
    }

    private void UpdateFlockInputData()
    {
        PlayerController flockMember = null;
        InputData inputData = null;
        float distanceBetweenSheep = 0;
        float playerPositionGap = 0;
        float timeSpeedRatio;

        float leadSheepPlayerPos = m_InputDataBuffer.GetLeadSheepInputData().Position.x;

        for (int i = 0; i < GameManager.Instance.FlockSize + 1; i++)
        {
            if (i < GameManager.Instance.FlockSize)
            {
                flockMember = m_GameManager.GetFlockMember(i);
                distanceBetweenSheep = m_GameManager.GameStats.GapBetweenSheep[i]; // Gap in terms of distance
                distanceBetweenSheep = distanceBetweenSheep*(1 + flockMember.TargetChaseVariance);
            }
            else
            {
                flockMember = GameManager.Instance.Timmy;
                distanceBetweenSheep = m_GameManager.GameStats.TimmyGapBetweenSheep; // Gap in terms of distance
                distanceBetweenSheep = distanceBetweenSheep * (1 + flockMember.TargetChaseVariance);
            }

            float flockMemberPlayerPos = flockMember.transform.localPosition.x;

            playerPositionGap = leadSheepPlayerPos - flockMemberPlayerPos;
            
            // time needed to reach the target is gap devided by speed
            // time = distance/(distance/seconds)
            timeSpeedRatio = playerPositionGap / distanceBetweenSheep; 

            // Find the appropriate input data in the cache buffer that will enable the flockmeber to cover the gap in distance to where the lead sheep is
            inputData = m_InputDataBuffer.GetInputDataForDistance(playerPositionGap);

             float movement = Time.deltaTime * GameManager.Instance.GetGameSpeed() * timeSpeedRatio; // Speed is in units(metere per second) and not doesnt include time

            // Move forward at the current game speed so that they move in sync, then add the extra needed to cover the whole gap at the desired time
            // This is done instead of using the current game speed as it brings the flockmember further ahead using the game speed than was gapped
            // I.e. if the GapBetweenSheep was 30 meters, and they player traveled 50 meters in the time it takes to move 30 meters, if only the game speed
            // was used the flockmember would overshoot and be 20 meters ahead of the target. By adding the time speed ratio, it can traval using the game speed
            // for as far as it's supposed to before making up the rest of the distance
            flockMember.transform.localPosition += new Vector3(movement, 0, 0); // Since the world moves back to make it look like the character moves forward, we alter the game objects position, without altering there input data
            
            if(inputData != null)
                flockMember.UpdateInputData(inputData);
        }

        // By checkign if it's null, the data is retained until all flock members have been updated
        if(inputData != null)
            m_InputDataBuffer.RemoveObsoleteData(inputData); 
        
    }

    private void OnTouchBegan(Touch touch)
    {
        if (m_bDebugEnabled)
        {
            Debug.Log("Touchdown!!!");
        }
        m_bIsTouching = true;
        m_bIsTouchProcessed = false;
        m_fv2StartTouchPosition = touch.position;

        m_bIsTapJump = true;
        m_bIsHighJump = m_bIsDuck = m_bIsBoost = false;
    }

    private void OnTouchStationary(Touch touch)
    {
        m_fTouchDuration += Time.deltaTime;

        if (m_bDebugEnabled)
            Debug.Log("OnTouchStationary");

        UpdateInputConditions(touch);
    }

    private void OnTouchMoved(Touch touch)
    {
        m_fTouchDuration += Time.deltaTime;

        if (m_bDebugEnabled)
            Debug.Log("OnTouchMoved");

        UpdateInputConditions(touch);
    }

    private bool IsValidHighJump(float fSwipeMagnitudeSq, Touch touch)
    {
        if (fSwipeMagnitudeSq >= m_GameStats.MinHighJumpSwipeDistanceSqr &&
                IsValidHighJumpSwipeAngle(touch))
        {
            return true; 
        }

        return false;
    }

    private bool IsValidDuck(float fSwipeMagnitudeSq, Touch touch)
    {
        if (fSwipeMagnitudeSq >= m_GameStats.MinDuckSwipeDistanceSqr &&
                IsValidDuckSwipeAngle(touch))
        {
            return true;
        }

        return false;
    }

    private bool IsValidBoost(float fSwipeMagnitudeSq, Touch touch)
    {
        if (fSwipeMagnitudeSq >= m_GameStats.MinSprintSwipeDistanceSqr &&
                IsValidBoostSwipeAngle(touch))
        {
            return true;
        }

        return false;
    }

    private void UpdateInputConditions(Touch touch)
    {
        m_fv2CurrentTouchPosition = touch.position;

        if (m_bIsTouchProcessed)
            return;
        
        if (m_bIsTapJump && m_fTouchDuration > m_GameStats.MaxTapJumpTouchDuration)
        {
            m_bIsTouchProcessed = true;

            if (m_bDebugEnabled)
            {
                Debug.Log("Touch Distance: " + (touch.position - m_fv2StartTouchPosition).sqrMagnitude);
                Debug.Log("Touch Duration: " + m_fTouchDuration);
            }
            DoTapJump();
        }
        else
        {
            float fTouchDistance = (touch.position - m_fv2StartTouchPosition).sqrMagnitude;

            if (IsValidBoost(fTouchDistance, touch))
            {
                m_bIsTapJump = false;
                m_bIsBoost = true;

                if (m_bDebugEnabled)
                {
                    Debug.Log("Touch Distance: " + (touch.position - m_fv2StartTouchPosition).sqrMagnitude);
                    Debug.Log("Touch Duration: " + m_fTouchDuration);
                }
                DoBoost();
            }
            else if (IsValidDuck(fTouchDistance, touch))
            { 
                m_bIsTapJump = false;
                m_bIsDuck = true;

                if (m_bDebugEnabled)
                {
                    Debug.Log("Touch Distance: " + (touch.position - m_fv2StartTouchPosition).sqrMagnitude);
                    Debug.Log("Touch Duration: " + m_fTouchDuration);
                }
                DoDuck();
            }
            else if (IsValidHighJump(fTouchDistance, touch))
            {
                m_bIsTapJump = false;
                m_bIsHighJump = true;

                if (m_bDebugEnabled)
                {
                    Debug.Log("Touch Distance: " + (touch.position - m_fv2StartTouchPosition).sqrMagnitude);
                    Debug.Log("Touch Duration: " + m_fTouchDuration);
                }
                DoHighJump();
            }
        }
    }

    private void OnTouchEnded(Touch touch)
    {
        if (m_bDebugEnabled)
        {
            Debug.Log("OnTouchEnded");
        }

        if (!m_bIsTouching)
        {
            ResetTouch();
            if (m_bDebugEnabled)
            {
                Debug.Log("!m_bIsTouching");
            }
            return;
        }

        if (m_bIsTouchProcessed)
        {
            ResetTouch();
            if (m_bDebugEnabled)
            {
                Debug.Log("m_bIsTouchProcessed");
            }
            return;
        }

        if (m_bDebugEnabled)
        {
            Debug.Log("Touch Distance: " + (touch.position - m_fv2StartTouchPosition).sqrMagnitude);
            Debug.Log("Touch Duration: " + m_fTouchDuration);
        }

        float fTouchDistance = (touch.position - m_fv2StartTouchPosition).sqrMagnitude;

        if (m_bIsBoost || IsValidBoost(fTouchDistance, touch))
        {
            DoBoost();
        }
        else if (m_bIsHighJump || IsValidHighJump(fTouchDistance, touch))
        {
            DoHighJump();
        } 
        else if (m_bIsDuck || IsValidDuck(fTouchDistance, touch))
        {
            DoDuck();
        }
        else if (m_bIsTapJump)
        {
            DoTapJump();
        }
        else 
        {
            // Not a valid touch
            ResetTouch();
        }
    }

    private void ResetTouch(bool bIsActionComplete = false)
    {
        if (bIsActionComplete)
        {
            // if outside factors have called reset, but a finger is still held
            // we need to save the current touch position as the
            // start position, this actually will give the desired effect, as otherwise
            // if the player held the controll without releasing, would trigger that action every frame a function is called
            m_fv2StartTouchPosition = m_fv2CurrentTouchPosition;
        }
        else
        {
            m_nCurrentTouchIndex = -1;
            m_bIsTouching = false;
        }

        m_bIsTouchProcessed = false;
        m_bIsTapJump = false;
        m_bIsDuck = false;
        m_bIsHighJump = false;
        m_bIsBoost = false;
        m_fTouchDuration = 0f;
    }

    public void OnActionComplete()
    {
        // Since player movement is per frame, we need to check if touching is still active
        // If so do the moves function again
        if (m_bIsTouching)
        {
            ResetTouch(true);
        }
    }

    private bool IsValidHighJumpSwipeAngle(Touch touch)
    {
        if (touch.position.y < m_fv2StartTouchPosition.y)
            return false;
        else if (touch.position.y == m_fv2StartTouchPosition.y)
            return false;

        float oppLength = Mathf.Abs(touch.position.y - m_fv2StartTouchPosition.y);
        float adjLength = Mathf.Abs(touch.position.x - m_fv2StartTouchPosition.x);

        float angle = Mathf.Abs(Mathf.Atan(adjLength / oppLength) * Mathf.Rad2Deg);

        return angle <= m_GameStats.MaxHighJumpAngle;
    }

    private bool IsValidDuckSwipeAngle(Touch touch)
    {
        if (touch.position.y > m_fv2StartTouchPosition.y)
            return false;
        else if (touch.position.y == m_fv2StartTouchPosition.y)
            return false;

        float oppLength = Mathf.Abs(touch.position.y - m_fv2StartTouchPosition.y);
        float adjLength = Mathf.Abs(touch.position.x - m_fv2StartTouchPosition.x);

        float angle = Mathf.Abs(Mathf.Atan(adjLength / oppLength) * Mathf.Rad2Deg);

        return angle <= m_GameStats.MaxDuckAngle;
    }

    private bool IsValidBoostSwipeAngle(Touch touch)
    {
        if (touch.position.x < m_fv2StartTouchPosition.x)
            return false;

        float oppLength = Mathf.Abs(touch.position.x - m_fv2StartTouchPosition.x);
        float adjLength = Mathf.Abs(touch.position.y - m_fv2StartTouchPosition.y);

        float angle = Mathf.Abs(Mathf.Atan(adjLength / oppLength) * Mathf.Rad2Deg);

        return angle <= m_GameStats.MaxSprintAngle;
    }

    private void DoTapJump()
    {
        if (m_bDebugEnabled)
        {
            Debug.Log("m_bIsTapJump");
        }

        bool bIsActionComplete = false;
        if (TutorialManager.Instance.IsRunning)
        {
            bIsActionComplete = TutorialManager.Instance.OnPlayerTapJump();
        }
        else
        {
            bIsActionComplete = m_GameManager.Player.DoTapJump();
        }

        if (bIsActionComplete)
        {
            m_bIsTouchProcessed = true;
        }
        else
        {
            ResetTouch();
        }
    }

    private void DoHighJump()
    {
        if (m_bDebugEnabled)
        {
            Debug.Log("m_bIsHighJump");
        }

        bool bIsActionComplete = false;
        if (TutorialManager.Instance.IsRunning)
        {
            bIsActionComplete = TutorialManager.Instance.OnPlayerHighJump();
        }
        else
        {
            bIsActionComplete = m_GameManager.Player.DoHighJump();
        }

        if (bIsActionComplete)
        {
            m_bIsTouchProcessed = true;
        }
        else
        {
            ResetTouch();
        }
    }

    private void DoDuck()
    {
        if (m_bDebugEnabled)
        {
            Debug.Log("m_bIsDuck");
        }

        bool bIsActionComplete = false;
        if (TutorialManager.Instance.IsRunning)
        {
            bIsActionComplete = TutorialManager.Instance.OnPlayerDuck();
        }
        else
        {
            bIsActionComplete = m_GameManager.Player.DoDuck();
        }

        if (bIsActionComplete)
        {
            m_bIsTouchProcessed = true;
        }
        else
        {
            ResetTouch();
        }
    }

    private void DoBoost()
    {
        if (m_bDebugEnabled)
        {
            Debug.Log("m_bIsBoost");
        }

        bool bIsActionComplete = false;
        if (TutorialManager.Instance.IsRunning)
        {
            bIsActionComplete = TutorialManager.Instance.OnPlayerBoost();
        }
        else
        {
            bIsActionComplete = m_GameManager.StartBoost();
        }

        if (bIsActionComplete)
        {
            m_bIsTouchProcessed = true;
        }
        else
        {
            ResetTouch();
        }
    }
}
