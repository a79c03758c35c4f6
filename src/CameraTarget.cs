/*
 * The point the game camera follows. While a round runs it keeps the tracked sheep at a viewport
 * offset: an offset of 0.3 shows the sheep at 30% of the screen width. Before a round it pans to
 * the containment facility and then starts the facility's sequence.
 */
using System;
using UnityEngine;

public class CameraTarget : MonoBehaviour
{
	#region members
	[SerializeField]	private float	m_fAutoPanSpeed = 10f;

						private float	m_fViewportOffsetX;
						private float	m_fPreviousPositionX;
						private bool	m_bIsTrackingBackward;
						private bool	m_bIsAutoPanning;
						private Action	m_OnPanComplete;

	public bool IsTrackingForward { get { return !m_bIsTrackingBackward; } }
	public bool IsTrackingBackward { get { return m_bIsTrackingBackward; } }
	#endregion

	#region Unity Callbacks
	//_____________________________________________________
	private void Start()
	{
		m_fViewportOffsetX = MonoSingleton<GameManager>.Instance.GameStats.DefaultCameraTrackOffsetX;
		m_fPreviousPositionX = transform.position.x;
	}

	//_____________________________________________________
	private void Update()
	{
		Vector3 fv3Position = transform.position;

		if (m_bIsAutoPanning)
		{
			// The facility is placed after the pan is asked for, so its position is read here.
			Transform facility = MonoSingleton<GameManager>.Instance.FloorManager.ContainmentFacility.transform;
			float fTargetX = facility.position.x + GetWorldOffsetX(m_fViewportOffsetX);
			fv3Position.x = Mathf.MoveTowards(fv3Position.x, fTargetX, m_fAutoPanSpeed * Time.deltaTime);
			transform.position = fv3Position;

			if (fv3Position.x == fTargetX)
			{
				m_bIsAutoPanning = false;
				MonoSingleton<GameManager>.Instance.FloorManager.ContainmentFacility.PlayStartSequence();
			}
		}
		else if (MonoSingleton<GameManager>.Instance.IsGameRunning())
		{
			// The running camera leads this target by its look-ahead, so the target stands that far back.
			Vector3 fv3PlayerPosition = MonoSingleton<GameManager>.Instance.PlayerToTrack.transform.position;
			fv3Position.x = fv3PlayerPosition.x + GetWorldOffsetX(m_fViewportOffsetX) - MonoSingleton<GameManager>.Instance.GameCamera.lookAheadFactor;
			fv3Position.y = fv3PlayerPosition.y;
			transform.position = fv3Position;
		}

		if (fv3Position.x != m_fPreviousPositionX)
		{
			m_bIsTrackingBackward = fv3Position.x < m_fPreviousPositionX;
			m_fPreviousPositionX = fv3Position.x;
		}
	}
	#endregion

	//_____________________________________________________
	public void AutoPanToContainmentFacility()
	{
		iTween.StopByName(gameObject, "viewportPan");
		m_fViewportOffsetX = MonoSingleton<GameManager>.Instance.GameStats.DefaultCameraTrackOffsetX;
		m_bIsAutoPanning = true;
	}

	//_____________________________________________________
	public void PanToViewportOffset(float fViewportX, float fSpeed, iTween.EaseType eEaseType, Action onComplete)
	{
		iTween.StopByName(gameObject, "viewportPan");
		m_OnPanComplete = onComplete;

		// The speed is in viewport widths per second.
		iTween.ValueTo(gameObject, iTween.Hash("name", "viewportPan", "from", m_fViewportOffsetX, "to", fViewportX,
		                                       "time", Mathf.Abs(fViewportX - m_fViewportOffsetX) / fSpeed, "easetype", eEaseType,
		                                       "onupdate", "OnViewportOffsetUpdate", "oncomplete", "OnViewportPanComplete"));
	}

	//_____________________________________________________
	private void OnViewportOffsetUpdate(float fViewportX)
	{
		m_fViewportOffsetX = fViewportX;
	}

	//_____________________________________________________
	private void OnViewportPanComplete()
	{
		Action onComplete = m_OnPanComplete;
		m_OnPanComplete = null;

		if (onComplete != null)
		{
			onComplete();
		}
	}

	//_____________________________________________________
	// World distance from the camera's centre to the given viewport x, at the main camera's size.
	private float GetWorldOffsetX(float fViewportX)
	{
		return (0.5f - fViewportX) * 2f * Camera.main.orthographicSize * Camera.main.aspect;
	}
}
