/*
 * Picks the villain's sprite from a position state and a mood state, and moves the grabber mount
 * to match. It extends the arm one frame at a time toward a point 2.2 units above a target, then
 * raises a grabbed event or plays a snip sound, and fires the extended event. That extended event
 * calls back into RetractArmAfterPause, which waits grabberWaitTime and then shrinks the arm to
 * zero before dropping to the low pose. Both arm loops check grabber.armState on every frame, so
 * setting a new arm state ends whichever loop is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrumperAnimController : MonoBehaviour
{
    /// <summary>
    /// Set and cleared by the pause and resume events; only the wheel loop reads it.
    /// </summary>
    bool isGamePaused = false;
    public enum PositionState{high, low, outOfView};
    public PositionState posState;

    public enum MoodState{idle,angry,happy,shocked};
    public MoodState moodState;

    /// <summary>
    /// Inspector value that OnValidate and SetGrabberLength pass on to the grabber.
    /// </summary>
    [Range(0, 14)]
    public float grabberLength;

    /// <summary>
    /// Counted in full turns per second: 1 gives 360 degrees per second about negative Z, and a
    /// negative value spins the other way.
    /// </summary>
    [Range(-3, 6)]
    public float wheelRotateSpeed;

    [SerializeField]
    private Sprite high_happy, high_angry, high_shocked, low_happy, low_angry, low_shocked, low_idle;
    [SerializeField]
    private SpriteRenderer trumper;
    [SerializeField]
    private Transform wheel_front, wheel_back;

    [SerializeField]
    private GrabberController grabber;
    [SerializeField]
    private CircleCollider2D grabberCollider;

    /// <summary>
    /// The out and in speeds are read once from GameStats at start; the wait time is set again on
    /// each extension.
    /// </summary>
    float grabberOutSpeed;
    float grabberWaitTime;
    float grabberInSpeed;

    /// <summary>
    /// Holds the electrocute sound from the catch until the retract delay ends, so it can be faded
    /// out there.
    /// </summary>
    AudioObject m_AudioHandle;

    void Awake()
    {
        
    }

    void Start()
    {
        InitialiseTrumperAnimation();
        // The matching removals in OnDestroy stop these handlers from running after this object is
        // gone.
        EventManager.OnPauseGame += OnGamePaused;
        EventManager.OnResumeGame += OnGameStartedAfterPause;
        EventManager.OnGrabberExtended += RetractArmAfterPause;
    }

    void OnEnabled()
    {
        
    }

    void OnDestroy()
    {
        EventManager.OnPauseGame -= OnGamePaused;
        EventManager.OnResumeGame -= OnGameStartedAfterPause;
        EventManager.OnGrabberExtended -= RetractArmAfterPause;
    }

    void InitialiseTrumperAnimation ()
    {
        moodState = MoodState.idle;
        // Out of view shows the low idle sprite and the lowered grabber mount.
        SetPosState(PositionState.outOfView);
        grabber.SetGrabberLength(0.5f);

        // Get speeds from stats
        grabberOutSpeed = GameManager.Instance.GameStats.GrabberOutAnimSpeed;
        grabberInSpeed = GameManager.Instance.GameStats.GrabberInAnimSpeed;
    }

    void OnValidate()
    {
        // Runs in the editor when inspector values change, so sprite and arm length can be
        // previewed.
        UpdateTrumper();
        grabber.SetGrabberLength(grabberLength);
    }

    void OnGamePaused()
    {
        isGamePaused = true;
    }

    void OnGameStartedAfterPause()
    {
        isGamePaused = false;
    }

    public void OnPlayerGrabbed(PlayerController player)
    {
       	m_AudioHandle = AudioController.Play("SFX_TrumperElectrocute");

        // Setting idle ends the extend loop at its next check.
        grabber.armState = GrabberController.ArmState.idle;
        
        // Attach player to grabber, disable player.
        player.transform.SetParent(grabber.head.transform);
        player.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        player.GetComponent<Rigidbody2D>().isKinematic = true;
        player.enabled = false;
        // Shifts the player by half its texture width and undoes its body's vertical offset, so
        // the body sits on the grabber head.
        player.transform.localPosition = new Vector3(player.HalfSheepTextureWidth, -player.BodyTransform.localPosition.y, 0);
        // Turning the collider off stops a second catch while the player hangs from the arm.
        EnableGrabber(false);


        //Pull up the grabber after giving a delay, start falling
        RetractArmAfterPause();


    }

    public void ExtendToPlayer(PlayerController player, bool bIsSuccessfulGrab=true)
    {
        ExtendToTarget(player.transform, bIsSuccessfulGrab);
    }

    void ExtendToTarget(Transform target, bool bIsSuccessfulGrab=true)
    {   
        grabber.armState = GrabberController.ArmState.extending;
        SetPosState(PositionState.high);

        // Extend grabber to player
        Vector3 point1 = target.position + Vector3.up * 2.2f;
        Vector3 point2 = grabber.transform.position;
        
        // Set grabber wait time after grab/not grab
        if (bIsSuccessfulGrab)
        {
            grabberWaitTime = GameManager.Instance.GameStats.SuccessfulGrabberWaitTime;
            SetMoodState(MoodState.happy);
        }
        else
        {
            grabberWaitTime = GameManager.Instance.GameStats.UnsuccessfulGrabWaitTime;
            SetMoodState(MoodState.angry);
        }

        // Vector3.Angle is unsigned (0 to 180), so the sign is flipped when the aim point is below
        // the grabber. Example: grabber at (0,0), target at (4,-5): aim point (4,-2.8), angle
        // about 35, made -35.
        float angleFromGround = Vector3.Angle(point1 - point2, Vector3.right);
        if (point1.y < point2.y) { angleFromGround *= -1; }

        // With the collider off, the extend loop takes the snip branch at full length instead of
        // raising the grabbed event.
        EnableGrabber(bIsSuccessfulGrab);
        grabber.SetGrabberAngle(angleFromGround);

        StartCoroutine(ExtendArmHelper(target, bIsSuccessfulGrab));
    }

    public void RetractArmAfterPause()
    {
        StartCoroutine(RetractArmAfterPauseCoroutine());
    }

    IEnumerator RetractArmAfterPauseCoroutine()
    {
        // Uses the wait time chosen by the last ExtendToTarget call.
        yield return new WaitForSeconds(grabberWaitTime);

        if( m_AudioHandle != null )
        {
        	m_AudioHandle.Stop(0.2f);
        	m_AudioHandle = null;
        }

        RetractArm();
    }

    public void RetractArm() {
        grabber.armState = GrabberController.ArmState.retracting;
        // Grabber getting retracted
        StartCoroutine(RetractArmHelper());
    }

    IEnumerator ExtendArmHelper(Transform target, bool isGrabbed)
    {
        float disToGrab = ((target.position + Vector3.up * 2.2f) - grabber.transform.position).magnitude;
        // Speed grows faster than distance: at 4 units the factor is 1, at 8 units it is 2^1.4,
        // about 2.64, so far grabs take less than twice as long.
        float speedRelToLength = Mathf.Pow(disToGrab / 4,1.4f) * grabberOutSpeed;
        Vector3 offset = Vector3.up * 2.2f;
        // The target distance is measured once, so it stays fixed even while the angle tracks a
        // moving target.
        while(grabber.Length < disToGrab && grabber.armState == GrabberController.ArmState.extending)
        {
            grabber.SetGrabberLength(grabber.Length + Time.deltaTime * speedRelToLength);

            // Recalculate angle if grabbed to track player mid flight
            if (isGrabbed)
            {
                float angleFromGround = Vector3.Angle((target.position + offset) - grabber.transform.position, Vector3.right);
                // Same sign rule as in ExtendToTarget, measured against the live target position.
                if (target.position.y + 2.2f < grabber.transform.position.y) { angleFromGround *= -1; }
                grabber.SetGrabberAngle(angleFromGround);
            }
            // Checked after this frame's growth, so the events fire once and the loop then ends on
            // its own condition.
            if(grabber.Length >= disToGrab)
            {
                if(grabberCollider.enabled)
                {
                    // Sent grabber a message that the player has been hit
                    EventManager.SentPlayerGrabbedEvent();
                }
                else
                {
                    AudioController.Play("SFX_TrumperGrabberSnip");
                }

                EventManager.DoGrabberExtended();
            }
            yield return null;
        }
        yield return null;
    }

    IEnumerator RetractArmHelper()
    {
        // Shrinks at a constant grabberInSpeed, whatever the distance reached.
        while(grabber.Length > 0 && grabber.armState == GrabberController.ArmState.retracting)
        {
            grabber.SetGrabberLength(grabber.Length - Time.deltaTime * grabberInSpeed);
            if(grabber.Length <= 0)
            {
                // Clamps any overshoot below zero before switching to the low pose.
                grabber.SetGrabberLength(0);
                SetPosState(PositionState.low);
                EventManager.DoGrabberRetracted();
            }
            yield return null;
        }
        yield return null;
    }

    public void EnableGrabber(bool bEnable)
    {
        grabberCollider.enabled = bEnable;
    }

    public void SetPosState(PositionState newPosState)
    {
        posState = newPosState;
        UpdateTrumper();
    }

    public void SetMoodState(MoodState newMoodState)
    {
        moodState = newMoodState;
        UpdateTrumper();
    }

    public void SetGrabberLength(float newLength)
    {
        // Zero is accepted; only negative lengths are rejected and logged.
        if(newLength >= 0)
        {
            grabberLength = newLength;
            grabber.SetGrabberLength(newLength);
        }
        else
        {
            Debug.LogError("Length of grabber can't be zero");
        }
    }

    public void SetGrabberAngle(float newAngle)
    {
        // In the other states UpdateGrabber and ExtendToTarget set the angle themselves.
        if(posState == PositionState.outOfView)
        {
            grabber.SetGrabberAngle(newAngle);
        }
        else
        {
            Debug.LogError("Can only set angle manually when Trumper is outOfView");
        }
        
    }

    void UpdateTrumper()
    {
        // The grabber mount is moved first, so each pose change also resets the grabber's position
        // and angle.
        UpdateGrabber();
        switch(posState)
        {
            case PositionState.high:
                switch(moodState)
                {
                    case MoodState.angry:
                        trumper.sprite = high_angry;
                        break;
                    case MoodState.happy:
                        trumper.sprite = high_happy;
                        break;
                    case MoodState.shocked:
                        trumper.sprite = high_shocked;
                        break;
                    case MoodState.idle:
                        // High idle shares the angry sprite.
                        trumper.sprite = high_angry;
                        break;
                }
                break;
            case PositionState.low:
                switch(moodState)
                {
                    case MoodState.angry:
                        trumper.sprite = low_angry;
                        break;
                    case MoodState.happy:
                        trumper.sprite = low_happy;
                        break;
                    case MoodState.shocked:
                        trumper.sprite = low_shocked;
                        break;
                    case MoodState.idle:
                        trumper.sprite = low_idle;
                        break;
                }
                break;
            case PositionState.outOfView:
                // Out of view ignores mood.
                trumper.sprite = low_idle;
                break;
        }
    }

    IEnumerator RotateWheels()
    {
        // Runs until stopped, rotating both wheels by the same amount each frame unless paused.
        while(true)
        {
            if (!isGamePaused)
            {
                wheel_back.Rotate(new Vector3(0, 0, -Time.deltaTime * 360) * wheelRotateSpeed);
                wheel_front.Rotate(new Vector3(0, 0, -Time.deltaTime * 360) * wheelRotateSpeed);
            }
            yield return null;
        }
    }

    void UpdateGrabber()
    {
        switch(posState)
        {
            // The high pose raises the mount and tilts the arm up 3 degrees; low and out of view
            // share the lower mount at -10 degrees.
            case PositionState.high:
                grabber.transform.localPosition = new Vector3(1.97f, 1.3f, 0);
                grabber.SetGrabberAngle(3);
                break;
            case PositionState.low:
                grabber.transform.localPosition = new Vector3(1.52f, 0.3f, 0);
                grabber.SetGrabberAngle(-10);
                break;
            case PositionState.outOfView:
                grabber.transform.localPosition = new Vector3(1.52f, 0.3f, 0);
                grabber.SetGrabberAngle(-10);
                break;
        }
    }
}
