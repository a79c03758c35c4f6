/*
 * Reusable snapshot of one frame of runner state: position, frame time and movement flags.
 */
using UnityEngine;

public class InputData
{
	private Vector3 m_fv3Position;
	private float m_fDeltaTime;
	private bool m_bIsGrounded;
	private bool m_bIsJumping;
	private bool m_bIsDucking;
	private bool m_bIsFalling;
	private bool m_bIsBoosting;

	public Vector3 Position
	{
		get 
		{
			return m_fv3Position;
		}
		set
		{
			m_fv3Position = value;
		}
	}

	public float DeltaTime
	{
		get
		{
			return m_fDeltaTime;
		}
		set
		{
			m_fDeltaTime = value;
		}
	}

	public bool IsGrounded
	{
		get
		{
			return m_bIsGrounded;
		}
		set
		{
			m_bIsGrounded = value;
		}
	}

	public bool IsJumping
	{
		get
		{
			return m_bIsJumping;
		}
		set
		{
			m_bIsJumping = value;
		}
	}

	public bool IsDucking
	{
		get
		{
			return m_bIsDucking;
		}
		set
		{
			m_bIsDucking = value;
		}
	}

	public bool IsFalling
	{
		get
		{
			return m_bIsFalling;
		}
		set
		{
			m_bIsFalling = value;
		}
	}

	public bool IsBoosting
	{
		get
		{
			return m_bIsBoosting;
		}
		set
		{
			m_bIsBoosting = value;
		}
	}

	/// <summary>
	/// Copies every field by value, so the source can be changed or reused afterwards without
	/// affecting this instance; pooled copies rely on this.
	/// </summary>
	public void CopyFrom( InputData source )
	{
		m_fv3Position = source.Position;
		m_fDeltaTime = source.DeltaTime;
		m_bIsGrounded = source.IsGrounded;
		m_bIsJumping = source.IsJumping;
		m_bIsDucking = source.IsDucking;
		m_bIsFalling = source.IsFalling;
        m_bIsBoosting = source.IsBoosting;
	}

	/// <summary>
	/// Sets every field back to zero or false, so a reused instance carries nothing over from its
	/// last use.
	/// </summary>
	public void Reset()
	{
		m_fv3Position = Vector3.zero;
		m_fDeltaTime = 0.0f;
		m_bIsGrounded = m_bIsJumping = m_bIsDucking = m_bIsFalling = m_bIsBoosting = false;
	}
}
