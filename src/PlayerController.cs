/*
 * Drives one sheep, either as the player-controlled sheep or as a follower that mirrors state
 * handed to it. For the player, Update records position and frame time into an InputData record.
 * FixedUpdate then turns its grounded, jumping and falling flags into animator changes and sets
 * horizontal velocity from the game speed. The jump and duck methods flip those flags when called.
 * Followers skip that loop and instead receive InputData through UpdateInputData, which replays
 * the flag changes as animations.
 */
using System;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public delegate void OnPlayerHitGround();

	public SpriteRenderer SpriteRenderer { get { return m_SpriteRenderer; } }
	public Transform BodyTransform { get { return m_BodyGO.transform; } }
	public string SheepDeathSound { set { m_SheepDeathSound = value; } }
	public string SheepJumpSound { set { m_SheepJumpSound = value; } }
	public int SortOrder { set { m_SpriteRenderer.sortingOrder = value; } }
	public float HalfSheepTextureWidth { get { return m_fHalfSheepTextureWidth; } }
	public float HalfSheepTextureHeight { get { return m_fHalfSheepTextureHeight; } }
	public float MaxTapJumpHeight { set { m_fMaxTapJumpHeight = value; } }
	public float MaxHighJumpHeight { set { m_fMaxHighJumpHeight = value; } }
	public float Speed { set { m_fSpeed = value; } }	
	public float CurrentSpeed { get { return m_fCurrentSpeed; } }
	public float TargetChaseVariance { get { return m_fTargetChaseVariance; } }
	public bool IsPlayer { get { return m_bIsPlayer; } }
	public bool IsHit { get { return m_bIsHit; } set { m_bIsHit = value; } }
	public InputData InputData { get { return m_InputData; } }

	[SerializeField]	private Collider2D			m_BoxCollider2D;
	[SerializeField]	private Collider2D			m_DuckCollider2D;
	[SerializeField]	private Collider2D			m_CircleCollider2D;
	[SerializeField]	private Animator			m_Animator;
	[SerializeField]	private SpriteRenderer		m_SpriteRenderer;
	[SerializeField]	private GameObject			m_BodyGO;
	[SerializeField]	private PlayerGroundCollisionController	m_GroundCollisionController;
	[SerializeField]	private Sprite				m_TrumperGrabUpSign;
	[SerializeField]	private Sprite				m_TrumperGrabDownSign;
	[SerializeField]	private SpriteRenderer		m_MiniGameSignSpriteRenderer;
						private string				m_SheepDeathSound;
						private string				m_SheepJumpSound;
						private float				m_fHalfSheepTextureWidth;
						private float				m_fHalfSheepTextureHeight;
						private float				m_fMaxTapJumpHeight;
						private float				m_fMaxHighJumpHeight;
						private float				m_fTapJumpForce;
						private float				m_fHighJumpForce;
						private	int					m_runState;
						private	int					m_fallHeight;
						private	AudioObject			m_AudioHandle	= null;
						private bool				m_bIsGamePaused	= false;
						private float				m_fAnimationSpeed;
						private bool				m_bIsPlayer;
						private bool				m_bIsHit;
						private float				m_fSpeed			= 10.0f;
						private float				m_fCurrentSpeed		= 10.0f;
						private InputData			m_InputData;
						private OnPlayerHitGround	onPlayerHitGround;
						private float				m_fTargetChaseVariance;

    /// <summary>
    /// Caches the animator's authored speed so that resume can restore it after pause sets it to
    /// zero. The pause subscriptions made here are removed in OnDestroy.
    /// </summary>
    void Awake()
    {
        m_InputData = new InputData();
        m_fAnimationSpeed = m_Animator.speed;
        EventManager.OnPauseGame += OnGamePaused;
        EventManager.OnResumeGame += OnGameResumed;
        m_runState = Animator.StringToHash("RunLoop");
        m_fallHeight = Animator.StringToHash("FallHeight");
    }

	void Start() 
	{
        m_fHalfSheepTextureWidth = SpriteRenderer.bounds.extents.x;
		m_fHalfSheepTextureHeight = SpriteRenderer.bounds.extents.y;
		GetComponent<Rigidbody2D>().inertia = 0f;

		// Take-off speed for a peak height h is sqrt(2 g h), with g the world gravity times this
		// body's gravity scale. For gravity -9.81, scale 1 and h = 2 that is sqrt(39.24), about
		// 6.26. Both max heights must be set before Start, since they are read only here.
		m_fTapJumpForce = Mathf.Sqrt(2f * (-Physics2D.gravity.y * GetComponent<Rigidbody2D>().gravityScale) * m_fMaxTapJumpHeight);
		m_fHighJumpForce = Mathf.Sqrt(2f * (-Physics2D.gravity.y * GetComponent<Rigidbody2D>().gravityScale) * m_fMaxHighJumpHeight);

        m_Animator.SetBool("IsSprinting", false);
        PlayRunAnim(true);
    }

    void OnDestroy()
    {
        EventManager.OnPauseGame -= OnGamePaused;
        EventManager.OnResumeGame -= OnGameResumed;
    }

    void Update() 
	{
		if (m_bIsGamePaused)		return;
		if (m_bIsHit)				return;
		if (m_bIsPlayer == false)	return;

		m_InputData.DeltaTime = Time.deltaTime;
		m_InputData.Position = gameObject.transform.localPosition;
	}

	/// <summary>
	/// Counts as off screen once more than a tenth of the viewport past the left, bottom or right
	/// edge; leaving through the top never counts.
	/// </summary>
	bool IsOffScreen()
	{
		Vector3 fv3ScreenPosition = transform.localPosition;
		Vector3 fv3ViewPosition = Camera.main.WorldToViewportPoint(fv3ScreenPosition);

		if (fv3ViewPosition.x < -0.1f || fv3ViewPosition.y < -0.1f)
		{
			return true;
		}

		if (fv3ViewPosition.x > 1.1f)
		{
			return true;
		}

		return false;
	}

	void FixedUpdate()
	{
		if (m_bIsGamePaused)			return;
		if (m_bIsPlayer == false)		return;
		if (m_bIsHit)					return;

		// The hit-ground callback fires on every physics step while grounded, not only at the
		// moment of landing.
		if (m_InputData.IsGrounded && onPlayerHitGround != null)
		{
			onPlayerHitGround();
		}
		
		// Landing is recognised only after a fall, so a sheep that is grounded without having
		// jumped does not replay the landing sound or notify GameManager.
		if (m_InputData.IsGrounded && m_InputData.IsFalling)
		{
			m_InputData.IsFalling = false;
			m_Animator.SetBool("IsFalling", false);
			m_Animator.SetBool("IsGrounded", true);

			AudioController.Play("SFX_SheepLand");
			MonoSingleton<GameManager>.Instance.OnJumpComplete();

			if (MonoSingleton<GameManager>.Instance.Boost.IsRunning)
			{
                PlaySprintAnim();
			}
			else
			{
				PlayRunAnim();
			}
		}

		if (m_InputData.IsJumping)
		{
			// A jump becomes a fall at the apex, when vertical velocity stops being positive; the
			// height at that moment is passed to the animator.
			if (GetComponent<Rigidbody2D>().velocity.y <= 0)
			{
                m_InputData.IsJumping = false;
				m_InputData.IsFalling = true;
                
                m_Animator.SetFloat(m_fallHeight, transform.position.y);
                m_Animator.SetBool("IsJumping", false);
				m_Animator.SetBool("IsFalling", true);
            }
		}

		// Horizontal speed is game speed times this sheep's factor, for example 1.5 × 10 = 15
		// units per second; vertical velocity is left to gravity.
		float fVelocity = MonoSingleton<GameManager>.Instance.GetGameSpeed();
		m_fCurrentSpeed = fVelocity * m_fSpeed;
		GetComponent<Rigidbody2D>().velocity = new Vector2(m_fCurrentSpeed, GetComponent<Rigidbody2D>().velocity.y);
	}

    /// <summary>
    /// Does nothing for the player. Rising edges are checked first, in the order jump, boost, duck,
    /// fall, so at most one start animation plays per call. Then the first ending edge returns to
    /// run or sprint. CopyFrom must come after these checks because they compare against the old
    /// flags.
    /// </summary>
    public void UpdateInputData(InputData data)
    {
        if (m_bIsPlayer)
        {
            return;
        }

		if (m_InputData.IsJumping == false && data.IsJumping)
		{
            PlayJumpAnim();
        }
		else if (m_InputData.IsBoosting == false && data.IsBoosting)
        {
            PlaySprintAnim();
        }
        else if (m_InputData.IsDucking == false && data.IsDucking)
		{
            PlayDuckAnim();
        }
		else if (m_InputData.IsFalling == false && data.IsFalling)
        {
            PlayFallAnim();
        }

		if (data.IsFalling == false && m_InputData.IsFalling)
		{
			if (MonoSingleton<GameManager>.Instance.Boost.IsRunning)
			{
				PlaySprintAnim();
			}
			else
			{
				PlayRunAnim();
			}
		}
		else if (data.IsDucking == false && m_InputData.IsDucking)
		{
			if (MonoSingleton<GameManager>.Instance.Boost.IsRunning)
			{
				PlaySprintAnim();
			}
			else
			{
				PlayRunAnim();
			}
		}
		else if (data.IsBoosting == false && m_InputData.IsBoosting)
		{
			PlayRunAnim();
		}

		m_InputData.CopyFrom(data);

		// Only the vertical position comes from the snapshot; the horizontal position is left
		// where this sheep already is.
		Vector3 fv3CurPosition = gameObject.transform.localPosition;
		fv3CurPosition.y = m_InputData.Position.y;
		gameObject.transform.localPosition = fv3CurPosition;
	}

	public bool DoTapJump()
	{
        return DoJump(m_fTapJumpForce);
	}

	public bool DoHighJump()
	{
        return DoJump(m_fHighJumpForce);
    }

	/// <summary>
	/// A jump starts only from the ground, never while jumping or falling, and returns false
	/// otherwise. An active duck is cancelled through GameManager first. Once IsJumping is set,
	/// SetIsGrounded reports not grounded until FixedUpdate reaches the apex.
	/// </summary>
	private bool DoJump(float fForce)
	{
		if (m_InputData.IsJumping == true)
		{
			return false;
		}
		
		if (m_InputData.IsFalling == true)
		{
			return false;
		}
				
		if (m_InputData.IsGrounded)
		{
			if (m_InputData.IsDucking)
			{
				MonoSingleton<GameManager>.Instance.CancelDuck();
			}
			
			AudioController.Play(m_SheepJumpSound);
			AudioController.Play("SFX_Sheep_Swoosh");

			PlayJumpAnim();
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, fForce), ForceMode2D.Impulse);

			m_InputData.IsJumping = true;

			MonoSingleton<GameManager>.Instance.OnJumpStarted();

			return true;
		}

		return false;
    }

	/// <summary>
	/// Refused while airborne or already ducking. The box collider is swapped for the duck
	/// collider, and OnDuckComplete swaps them back, so only one of the two is enabled at a time.
	/// </summary>
	public bool DoDuck()
	{
		if (m_InputData.IsJumping == true)
		{
			return false;
		}
		
		if (m_InputData.IsFalling == true)
		{
			return false;
		}

		if (m_InputData.IsDucking == true)
		{
			return false;
		}

		MonoSingleton<GameManager>.Instance.OnDuckStarted();
		PlayDuckAnim();
		m_InputData.IsDucking = true;
		m_BoxCollider2D.enabled = false;
		m_DuckCollider2D.enabled = true;

		return true;
	}

	public void OnDuckComplete()
	{
		m_InputData.IsDucking = false;
			
		if (MonoSingleton<GameManager>.Instance.Boost.IsRunning)
		{
			PlaySprintAnim();
		}
		else
		{
			PlayRunAnim();
		}

		m_DuckCollider2D.enabled = false;
		m_BoxCollider2D.enabled = true;
	}

	public void OnBoostStarted()
	{
        m_InputData.IsBoosting = true;
        PlaySprintAnim();
		MonoSingleton<GameManager>.Instance.GameCamera.DoCameraPunch();
	}

	public void OnBoostComplete()
	{
        m_InputData.IsBoosting = false;
		PlayRunAnim();
	}

	public void SetIsElectricuted(bool bSet)
	{
		m_Animator.SetTrigger("IsElectrocuting");
	}

	public void ShowMiniGameSign(bool bShow)
	{
		if (bShow)
		{
			AudioController.Play ("SFX_DangerSign");
		}

		m_MiniGameSignSpriteRenderer.enabled = bShow;
	}

	public void SetMiniGameSign(MiniGame.ESignpostType eType)
	{
		switch (eType)
		{
		case MiniGame.ESignpostType.Up:
			m_MiniGameSignSpriteRenderer.sprite = m_TrumperGrabUpSign;
			break;
		case MiniGame.ESignpostType.Down:
			m_MiniGameSignSpriteRenderer.sprite = m_TrumperGrabDownSign;
			break;
		}
	}

	public void OnGamePaused()
	{
		m_bIsGamePaused = true;
		m_GroundCollisionController.Disable();
		m_Animator.speed = 0f;
	}

	/// <summary>
	/// Ignored while the tutorial holds gameplay paused, so the sheep, ground checks and animator
	/// stay frozen until a later resume.
	/// </summary>
	public void OnGameResumed()
	{
		if (MonoSingleton<TutorialManager>.Instance.IsGameplayPaused)
		{
			return;
		}
		m_bIsGamePaused = false;
		m_GroundCollisionController.Enable();
		m_Animator.speed = m_fAnimationSpeed;
	}

	public void SetLayer(int layer)
	{
		m_BodyGO.layer = layer;
	}

	public void SetAsPlayer(bool bIsPlayer)
	{
		m_bIsPlayer = bIsPlayer;
		m_InputData.Reset();
		PlayRunAnim(true);
	}

	public void EnableGroundCollision()
	{
		m_GroundCollisionController.Enable();
		EnableGroundCollider(true);
	}

	public void DisableGroundCollision()
	{
		m_GroundCollisionController.Disable();
		EnableGroundCollider(false);
	}

	private void EnableGroundCollider(bool bEnable)
	{
		m_CircleCollider2D.enabled = bEnable;
	}

	public void EnableBodyCollision()
	{
		EnableBodyCollider(true);
	}

	public void DisableBodyCollision()
	{
		EnableBodyCollider(false);
	}
	
	/// <summary>
	/// Both enabling and disabling turn the duck collider off, so restored body collision is always
	/// the standing shape.
	/// </summary>
	private void EnableBodyCollider(bool bEnable)
	{
		if (m_BoxCollider2D != null)
		{
			m_BoxCollider2D.enabled = bEnable;
			m_DuckCollider2D.enabled = false;
		}
	}

	public void OnPlayerGrabbed()
	{
	}

	public void RegisterPlayerHitGroundCallback(OnPlayerHitGround callback)
	{
		onPlayerHitGround = callback;
	}

	public void OnLandedOnObstacle(Obstacle obstacle)
	{
	}
	
	/// <summary>
	/// Setting the hit flag halts Update and FixedUpdate, so the sheep stops receiving speed. The
	/// animator is left with only the duck flag set.
	/// </summary>
	public void OnHitObstruction()
	{
		m_bIsHit = true;
		
		if (m_AudioHandle != null && m_AudioHandle.IsPlaying())
		{
			m_AudioHandle.Stop();
			m_AudioHandle = null;
		}

		m_Animator.SetBool("IsGrounded", false);
		m_Animator.SetBool("IsJumping", false);
		m_Animator.SetBool("IsHangTime", false);
		m_Animator.SetBool("IsFalling", false);
		m_Animator.SetBool("IsDucking", true);
	}

	/// <summary>
	/// During a jump the sheep is always reported as not grounded, whatever the ray says, so
	/// take-off cannot be read as a landing.
	/// </summary>
	public void SetIsGrounded(bool bIsGrounded)
	{
		if (m_InputData.IsJumping == false)
		{
			m_InputData.IsGrounded = bIsGrounded;
		}
        else
        {
            m_InputData.IsGrounded = false;
        }
    }

	/// <summary>
	/// The run sound starts only for the player and only when no handle is held; jump, duck, hit
	/// and capture drop the handle so the next run restarts it. With overrideAnim the run state
	/// begins at a random normalized time, so sheep do not step in unison.
	/// </summary>
	public void PlayRunAnim(bool overrideAnim = false)
	{
		if (m_Animator == null)
		{
			return;
		}
		
		if (m_bIsPlayer && m_AudioHandle == null)
		{
			m_AudioHandle = AudioController.Play("SFX_SheepRun");
		}

		if (overrideAnim)
		{
			m_Animator.Play(m_runState, 0, UnityEngine.Random.value);
		}
		
		if (m_Animator.gameObject.activeInHierarchy)
		{
            m_Animator.SetBool("IsSprinting", false);
			m_Animator.SetBool("IsGrounded", true);
			m_Animator.SetBool("IsJumping", false);
			m_Animator.SetBool("IsHangTime", false);
			m_Animator.SetBool("IsFalling", false);
			m_Animator.SetBool("IsDucking", false);
		}
	}

	private void PlayJumpAnim()
	{
		if (m_AudioHandle != null && m_AudioHandle.IsPlaying())
		{
			m_AudioHandle.Stop();
			m_AudioHandle = null;
		}
		
		m_Animator.SetBool("IsGrounded", false);
		m_Animator.SetBool("IsJumping", true);
	}

	public void PlaySprintAnim()
	{
        m_Animator.SetBool("IsSprinting", true);
        m_Animator.SetBool("IsGrounded", true);
        m_Animator.SetBool("IsJumping", false);
        m_Animator.SetBool("IsHangTime", false);
        m_Animator.SetBool("IsFalling", false);
        m_Animator.SetBool("IsDucking", false);
    }

	public void PlayDuckAnim()
	{
		if (m_AudioHandle != null && m_AudioHandle.IsPlaying())
		{
			m_AudioHandle.Stop();
			m_AudioHandle = null;
		}

		AudioController.Play("SFX_SheepRoll");

		m_Animator.SetBool("IsDucking", true);
	}

	public void PlayFallAnim()
	{
		m_Animator.SetBool("IsFalling", true);
	}

	public void StopDuckAnim()
	{
		m_Animator.SetBool("IsDucking", false);
	}

	public void PlayDeathSound()
	{
		AudioController.Play(m_SheepDeathSound);
	}

	/// <summary>
	/// Stops the run sound, clears input and every animator flag, then deactivates the object.
	/// OnReleased reverses this and restarts the run at a random phase.
	/// </summary>
	public void OnCaptured()
	{
		if (m_AudioHandle != null && m_AudioHandle.IsPlaying())
		{
			m_AudioHandle.Stop();
			m_AudioHandle = null;
		}

		m_InputData.Reset();
        m_Animator.SetBool("IsSprinting", false);
		m_Animator.SetBool("IsGrounded", false);
		m_Animator.SetBool("IsJumping", false);
		m_Animator.SetBool("IsHangTime", false);
		m_Animator.SetBool("IsFalling", false);
		m_Animator.SetBool("IsDucking", false);
		gameObject.SetActive(false);
		SpriteRenderer.enabled = false;
	}

	public void OnReleased()
	{
		m_InputData.Reset();
		gameObject.SetActive(true);
		SpriteRenderer.enabled = true;
        enabled = true;
		PlayRunAnim(true);
	}
}
