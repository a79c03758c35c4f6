/*
 * Drives a chaser that trails the player at the left edge of the camera view, showing only part of
 * its sprite. When not parked, Update turns the camera position into a target x and a desired
 * speed, and FixedUpdate pushes the rigidbody with forces toward that speed. OnGameStarted unparks
 * it and starts its loop sound, and OnGameOver parks it again. EnterMiniGame and ExitMiniGame
 * tween the reveal offset and the loop volume through UpdatePosition and UpdateVolume.
 */
using UnityEngine;
using System.Collections;

public class TrumperController : MonoBehaviour
{
	[SerializeField]
	private float	m_ChasingRevealPercentage;
	[SerializeField]
	private float	m_ChasingRevealThresholdPercentage;
	[SerializeField]
	private float	m_MiniGameRevealPercentage;

	[SerializeField]
	private SpriteRenderer	m_SpriteRenderer;

	[SerializeField]
	private float m_EnterMiniGameDuration;
	
	[SerializeField]
	private float m_fChaseVolume;
	[SerializeField]
	private float m_fMiniGameVolume;
	
	private float	m_fOffsetZ;
	private float	m_fScreenWidth;
	private float	m_fScreenEdgeOffsetLeft;
	private float m_fHalfSpriteWidth;
	private float	m_fChasingRevealOffsetX;
	private float	m_fChasingRevealThresholdX;
	private float	m_fMiniGameRevealOffsetX;
	private float m_fCurrentRevealOffsetX;
	
	[SerializeField]
	private float m_Min_Speed = 8f;
	[SerializeField]
	private float m_MaxSpeed = 20f;
	[SerializeField]
	private float	m_Acceleration = 50.0f;
	[SerializeField]
	private float	m_Braking = 20.0f;
	private float m_CurrentSpeed;
	private Rigidbody2D m_rigidBody;
	
	private Vector3	m_vf3TargetPosition = Vector3.zero;

	
	// m_bIsParked is true if waiting for the player, either at start or recovering from falling off the screen
	private bool m_bIsParked = true;

	private TrumperAnimController m_AnimController;
	
	public TrumperAnimController AnimController
	{
		get { return m_AnimController; }
	}
	
	public enum TrumperState
	{
		outOfScreen,
		miniGame_entering,
		miniGame_grabbing,
		miniGame_idle
	}
	public TrumperState trumperState;
	
	private AudioObject m_AudioHandle;
	
	private void Initialise()
	{
		m_fOffsetZ				= gameObject.transform.position.z;
		// Full view width from the orthographic size: size 5 at aspect 1.6 gives 16 units, so the
		// left edge sits 8 units left of the camera.
		m_fScreenWidth			= Camera.main.aspect * Camera.main.orthographicSize * 2.0f;
		m_fScreenEdgeOffsetLeft = -0.5f * m_fScreenWidth;
		// World width is texture pixels over pixels per unit: 256 px at 100 per unit is 2.56
		// units, and half of that is 1.28.
		m_fHalfSpriteWidth		= m_SpriteRenderer.sprite.texture.width / m_SpriteRenderer.sprite.pixelsPerUnit * 0.5f;
		
		// Reveal offsets are fractions of the full sprite width, for example 0.25 × 2.56 = 0.64
		// units.
		m_fChasingRevealOffsetX	= m_ChasingRevealPercentage		* 	( m_SpriteRenderer.sprite.texture.width		/ m_SpriteRenderer.sprite.pixelsPerUnit);
		m_fMiniGameRevealOffsetX = m_MiniGameRevealPercentage	*	( m_SpriteRenderer.sprite.texture.width		/ m_SpriteRenderer.sprite.pixelsPerUnit);
		
		m_fCurrentRevealOffsetX = m_fChasingRevealOffsetX;
		
		// The dead zone is a fraction of half the width: 0.1 × 1.28 = 0.128 units on either side
		// of the target.
		m_fChasingRevealThresholdX = m_ChasingRevealThresholdPercentage * m_fHalfSpriteWidth;
		
		m_AnimController.EnableGrabber(false);
	}
	
	void Awake()
	{
		m_rigidBody = GetComponent<Rigidbody2D>();
		// Lowers the body's centre of mass two units below its local origin; the Vector3 converts
		// to a Vector2.
		m_rigidBody.centerOfMass = new Vector3(0, -2, 0);

		m_AnimController = GetComponent<TrumperAnimController>();
	}

	// Use this for initialization
	void Start ()
	{
		Initialise();
	}

	private void OnDestroy()
	{
		if(m_AudioHandle != null && m_AudioHandle.IsPlaying())
		{
			m_AudioHandle.Stop();
		}
		m_AudioHandle = null;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While parked, speed keeps its last value. FixedUpdate has no parked check, so it keeps
		// steering toward that speed.
		if(m_bIsParked) return;
		// Position
		float playerSpeed = MonoSingleton<GameManager>.Instance.Player.CurrentSpeed;
		
		//final vector is what the trumper want to go to
		m_vf3TargetPosition = new Vector3(Camera.main.transform.position.x 
		                                  + m_fScreenEdgeOffsetLeft 
		                                  + m_fCurrentRevealOffsetX
		                                  - m_fHalfSpriteWidth, m_rigidBody.position.y, m_fOffsetZ);
		
		//X: small thresholds that tell you when you're near the target
		if (
			GetComponent<Rigidbody2D>().position.x > m_vf3TargetPosition.x - m_fChasingRevealThresholdX
			&& GetComponent<Rigidbody2D>().position.x < m_vf3TargetPosition.x + m_fChasingRevealThresholdX)
		{
			//trumper keeps pace with the player
			m_CurrentSpeed = playerSpeed;
		}
		else
		{
			//far away, speed up
			if(GetComponent<Rigidbody2D>().position.x < m_vf3TargetPosition.x)
			{	//keep accelerating
				// With camera x at 0 and the numbers above, the target is 0 − 8 + 0.64 − 1.28 =
				// −8.64. Outside the dead zone, speed grows by 50 × 0.02 = 1 per frame when the
				// body is behind the target, and shrinks by braking when ahead.
				m_CurrentSpeed += m_Acceleration * Time.deltaTime;
			}
			
			if(GetComponent<Rigidbody2D>().position.x > m_vf3TargetPosition.x)
			{	//no need to speed up
				m_CurrentSpeed -= m_Braking * Time.deltaTime;
			}
		}
		// The speed stays between the minimum and maximum, 8 and 20 by default, even in the dead
		// zone where it copies the player.
		m_CurrentSpeed = Mathf.Clamp(m_CurrentSpeed, m_Min_Speed, m_MaxSpeed);
	}
	
	// called on fixed time intervals. All physics-related updates should be done here
	void FixedUpdate()
	{
		// Forces are scaled by 100, so the default acceleration pushes with 5000. The forward push
		// applies only while velocity is below both the desired and the maximum speed.
		if(GetComponent<Rigidbody2D>().velocity.x < m_CurrentSpeed && GetComponent<Rigidbody2D>().velocity.x< m_MaxSpeed)
		{
			// increase x force to align with our set velocity
			GetComponent<Rigidbody2D>().AddForce(new Vector2(m_Acceleration * 100, 0));
		}
		else if(GetComponent<Rigidbody2D>().velocity.x > m_CurrentSpeed || GetComponent<Rigidbody2D>().velocity.x > 0)
		{
			// slow our x force so our velocity will align to our set speed
			GetComponent<Rigidbody2D>().AddForce(new Vector2(-m_Braking * 100, 0));
		}
	}

	public void OnPlayerGrabbed(PlayerController player)
	{
		m_AnimController.OnPlayerGrabbed(player);
	}
	
	//starts on game start
	public void OnGameStarted()
	{
		if(m_AudioHandle != null)
		{
			m_AudioHandle.Stop();
		}
		
		// The loop is queued after the start sound at chase volume. Any earlier loop is stopped
		// first, so only one handle is kept.
		AudioObject temp_audio_handle = AudioController.Play("SFX_TrumperStart");
		m_AudioHandle = AudioController.PlayAfter("SFX_TrumperLoop", temp_audio_handle, 0.0, m_fChaseVolume, 0f);
		m_AudioHandle.volume = m_fChaseVolume;
		
		m_bIsParked = false;
		// The edge collider is switched on 4 seconds after the chase begins, if the object has
		// one.
		StartCoroutine(ActiveEdgeCollider(4.0f));
	}

	private IEnumerator ActiveEdgeCollider (float delay)
	{
		yield return new WaitForSeconds (delay);
		if(GetComponent<EdgeCollider2D>()!=null)
			GetComponent<EdgeCollider2D>().enabled=true;
	}

	public void OnGameOver()
	{
		iTween.Stop (this.gameObject);
		// Stopping coroutines also cancels a pending edge-collider enable. The arrive sound plays
		// only if a loop had been started.
		StopAllCoroutines();
		
		m_bIsParked = true;
		if(m_AudioHandle != null)
		{
			m_AudioHandle.Stop();
			AudioController.Play("SFX_TrumperArrive");
		}
	}
	
	public void EnterMiniGame()
	{
		if(m_AudioHandle != null)
		{
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", m_fChaseVolume
				, "to", m_fMiniGameVolume
				, "time", m_EnterMiniGameDuration
				, "easeType", iTween.EaseType.easeOutSine
				, "onUpdate", "UpdateVolume"
				, "onUpdateTarget", gameObject
				)
			);
		}
		
		// Moves the reveal offset from the chasing value to the mini-game value over the same
		// duration as the volume fade, then calls OnEntered.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", m_fChasingRevealOffsetX
			, "to", m_fMiniGameRevealOffsetX
			, "time", m_EnterMiniGameDuration
			, "easeType", iTween.EaseType.linear
			, "onUpdate", "UpdatePosition"
			, "onUpdateTarget", gameObject
			, "onComplete", "OnEntered"
			, "onCompleteTarget", gameObject
			)
		);
	}
	
	public void ExitMiniGame()
	{
		if(m_AudioHandle != null)
		{
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", m_fMiniGameVolume
				, "to", m_fChaseVolume
				, "time", m_EnterMiniGameDuration
				, "easeType", iTween.EaseType.easeInSine
				, "onUpdate", "UpdateVolume"
				, "onUpdateTarget", gameObject
				)
			);
		}
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", m_fMiniGameRevealOffsetX
			, "to", m_fChasingRevealOffsetX
			, "time", m_EnterMiniGameDuration
			, "easeType", iTween.EaseType.linear
			, "onUpdate", "UpdatePosition"
			, "onUpdateTarget", gameObject
			, "onComplete", "OnExited"
			, "onCompleteTarget", gameObject
			)
			);
	}
	
	private float bumpTime = 0.1f;
	private float bumpHeight = 0.2f;
	/// <summary>
	/// Each cycle tweens Bump up to 0.2 over 0.05 s and back down after a 0.05 s delay. It then
	/// waits a random 0.1 to 3 s plus the 0.1 s bump before the next cycle.
	/// </summary>
	private IEnumerator Bumping()
	{
		while(true)
		{
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", 0,
				"to", bumpHeight,
				"time", bumpTime / 2f,
				"onupdate", "Bump"
				)
				);
			
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", bumpHeight,
				"to", 0,
				"time", bumpTime / 2f,
				"delay", bumpTime / 2f,
				"onupdate", "Bump"
				)
				);
			
			float waitTime = Random.Range(deltaJumpTimeRange.x, deltaJumpTimeRange.y);
			
			yield return new WaitForSeconds(waitTime + bumpTime);
		}
	}
	
	Vector2 deltaJumpTimeRange = new Vector2(0.1f, 3f);
	
	private void OnEntered()
	{
	}
	
	private void OnExited()
	{
	}
	
	private void OnArmRetracted()
	{
	}
	
	private void OnMiniGameEnded()
	{
	}
	
	private void UpdatePosition(float fPosition)
	{
		// The next Update reads this value when it builds the target position.
		m_fCurrentRevealOffsetX = fPosition;
	}
	
	private void UpdateVolume(float fVolume)
	{
		if(m_AudioHandle != null)
		{
			m_AudioHandle.volume = fVolume;
		}
	}
}
