/*
 * Camera that follows GameManager's camera target in LateUpdate, after the target has moved for
 * the frame. X is smoothed with SmoothDamp and a look-ahead offset, while Y tracks the target
 * directly, clamped between a floor and m_fMaxHeight. ZoomTo tweens both the floor and the
 * orthographic size through iTween callbacks that are looked up by method name. Shake and punch
 * share the tween name "cameraPunches", so starting one stops the other. Pausing stops that tween
 * and straightens the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Camera2DFollow : MonoBehaviour {

    public float ImpactShakeAmount;
    public float ImpactShakeTime;
    public float BoostPunchAmount;
    public float BoostPunchTime;

    public float damping = 1f;
    public float lookAheadFactor = 3f;
    public float lookAheadReturnSpeed = 0.5f;
    public float lookAheadMoveThreshold = 0.1f;

    public float minCamFOV_LHS = 0.2f;
    public float maxCamFOV_RHS = 0.4f;
    public float maxCamFOV_RHS_Trumper = 0.8f;
    public float m_fMaxHeight = 7f;

    /// <summary>
    /// Z distance from the target, measured in Start and kept on every frame.
    /// </summary>
    private float offsetZ;
    private Vector3 lastTargetPosition;
    private Vector3 currentVelocity;
    private Vector3 lookAheadPos;
    private float m_fStartingY;
    /// <summary>
    /// Lower bound for camera Y; ZoomTo tweens it and restore returns it to m_fStartingY.
    /// </summary>
    private float m_fOverrideY;
    private AspectHandler m_aspectHandler;    
    
    public AspectHandler AspectHandler
    {
        get
        {
            return m_aspectHandler;
        }
    }

    void Awake() 
    {
        m_aspectHandler = GetComponent<AspectHandler>();
        m_fStartingY = transform.position.y;
        m_fOverrideY = m_fStartingY;
        EventManager.OnPauseGame += OnGamePaused;
    }

    // Use this for initialization
    void Start () {

        Transform target = GameManager.Instance.CameraTarget.gameObject.transform;

        lastTargetPosition = target.position;
        offsetZ = (transform.position - target.position).z;
        // Detached so a moving parent cannot shift the camera, which now moves only in world
        // space.
        transform.parent = null;
    }

    void OnDestroy()
    {
        // Removes the handler that Awake added, so the pause event no longer calls into this
        // destroyed component.
        EventManager.OnPauseGame -= OnGamePaused;
    }

    IEnumerator DestructionCameraEffect()
    {
        iTween.StopByName(gameObject, "cameraPunches");
        // Waits a moment after stopping the running effect, then resets rotation so the new effect
        // starts from level.
        yield return new WaitForSeconds(0.01f);

        transform.rotation = Quaternion.identity;
        iTween.ShakeRotation(gameObject, iTween.Hash("z", ImpactShakeAmount, "time", ImpactShakeTime, "name", "cameraPunches"));
    }


    public void ZoomTo(float targetSize, bool restore = false)
    {
        float tempY;

        // With restore, the floor goes back to the starting Y while the size still goes to
        // targetSize; otherwise both tween to the same value, so ZoomTo(5) sets floor 5 and size
        // 5.
        if (restore)
            tempY = m_fStartingY;
        else
            tempY = targetSize;

        // "HeightUpdate" and "ZoomUpdate" are called by name through iTween, so renaming those
        // methods silently stops the zoom.
        iTween.ValueTo(gameObject, iTween.Hash("from", m_fOverrideY, "to", tempY, "time", 0.5f, "onupdate", "HeightUpdate"));
        iTween.ValueTo(gameObject, iTween.Hash("from", GetComponent<Camera>().orthographicSize, "to", targetSize,
                                              "time", 0.5f, "onupdate", "ZoomUpdate"));

    }

    void HeightUpdate(float val)
    {
        m_fOverrideY = val;
    }

    void ZoomUpdate(float val)
    {
        GetComponent<Camera>().orthographicSize = val;
    }

    public void DoCameraShake()
    {
        StartCoroutine(DestructionCameraEffect());
    }

    IEnumerator BoostCameraEffect()
    {
        iTween.StopByName(gameObject, "cameraPunches");
        yield return new WaitForSeconds(0.01f);

        transform.rotation = Quaternion.identity;
        iTween.PunchRotation(gameObject, iTween.Hash("z", BoostPunchAmount, "time", BoostPunchTime, "name", "cameraPunches"));
    }

    public void DoCameraPunch()
    {
        StartCoroutine(BoostCameraEffect());
    }

    void LateUpdate ()
    {

        Transform leadTransform = GameManager.Instance.CameraTarget.gameObject.transform;

        float xMoveDelta = (leadTransform.position - lastTargetPosition).x;
        float yMoveDelta = (leadTransform.position - lastTargetPosition).y;		

        // Moves larger than the threshold per frame set the look-ahead; otherwise it decays toward
        // zero at lookAheadReturnSpeed units per second, about 0.0083 per frame at speed 0.5 and
        // 60 fps.
        bool updateLookAheadX = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;
        if (updateLookAheadX) {
            lookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);
            lookAheadPos += lookAheadFactor * Vector3.up * Mathf.Sign(yMoveDelta);
        }
        else {
            lookAheadPos = Vector3.MoveTowards(lookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
        }

        Vector3 aheadTargetPos = leadTransform.position + lookAheadPos + Vector3.forward * offsetZ;
        Vector3 newPos = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref currentVelocity, damping);

        // Y ignores the smoothing and is clamped directly: with floor 0 and max 7, a target at 9
        // gives 7 and a target at -2 gives 0.
        newPos.y = Mathf.Clamp(leadTransform.position.y, m_fOverrideY, m_fMaxHeight);
        transform.position = newPos;

        lastTargetPosition = leadTransform.position;
    }

    void OnGamePaused()
    {
        // Also called on pause, so a shake or punch never stays frozen with the camera tilted.
        iTween.StopByName(gameObject, "cameraPunches");
        transform.rotation = Quaternion.identity;
    }
}
