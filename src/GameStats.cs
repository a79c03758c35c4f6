/*
 * Holds the game's tuning numbers as one ScriptableObject asset: run and boost speeds, block and
 * sheep spacing, boost and duck timings, lives, camera offset, grabber and mini-game timings, and
 * touch-gesture thresholds. Every member is a getter over a serialized field. The three swipe
 * thresholds are converted on each read from centimetres into squared pixel distances, so they
 * follow the current screen.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GameStats : ScriptableObject
{
	/// <summary>
	/// RunSpeed, SpeedIncrease, SpeedIncreaseDistance and MaxRunSpeed are plain values; this class
	/// applies none of them, so any capping at MaxRunSpeed happens in the code that reads them.
	/// </summary>
	[SerializeField]
	private float m_RunSpeed;
	public float RunSpeed
	{
		get
		{
			return m_RunSpeed;
		}
	}

	[SerializeField]
	private float m_BoostSpeed;
	public float BoostSpeed
	{
		get
		{
			return m_BoostSpeed;
		}
	}

	[SerializeField]
	private float m_SpeedIncrease;
	public float SpeedIncrease
	{
		get
		{
			return m_SpeedIncrease;
		}
	}

	[SerializeField]
	private float m_SpeedIncreaseDistance;
	public float SpeedIncreaseDistance
	{
		get
		{
			return m_SpeedIncreaseDistance;
		}
	}

	[SerializeField]
	private float m_MaxRunSpeed;
	public float MaxRunSpeed
	{
		get
		{
			return m_MaxRunSpeed;
		}
	}

	[SerializeField]
	private float m_GapBetweenBlocks;
	public float GapBetweenBlocks
	{
		get
		{
			return m_GapBetweenBlocks;
		}
	}

	[SerializeField]
	private float m_GapBetweenMidAirBlocks;
	public float GapBetweenMidAirBlocks
	{
		get
		{
			return m_GapBetweenMidAirBlocks;
		}
	}

	/// <summary>
	/// Returns the serialized array itself, not a copy, so a caller writing into it changes the
	/// asset's values.
	/// </summary>
	[SerializeField]
	private float[] m_GapBetweenSheep;
	public float[] GapBetweenSheep
	{
		get
		{
			return m_GapBetweenSheep;
		}
	}

	/// <summary>
	/// A single value, unlike the array m_GapBetweenSheep above.
	/// </summary>
	[SerializeField]
	private float m_TimmyGapBetweenSheep;
	public float TimmyGapBetweenSheep
	{
		get
		{
			return m_TimmyGapBetweenSheep;
		}
	}

	[SerializeField]
	private int m_NumCollectablesForBoost;
	public int NumCollectablesForBoost
	{
		get
		{
			return m_NumCollectablesForBoost;
		}
	}

	[SerializeField]
	private float m_CollectableOffsetLow;
	public float CollectableOffsetLow
	{
		get
		{
			return m_CollectableOffsetLow;
		}
	}

	[SerializeField]
	private float m_CollectableOffsetHigh;
	public float CollectableOffsetHigh
	{
		get
		{
			return m_CollectableOffsetHigh;
		}
	}

	[SerializeField]
	private float m_BoostDuration;
	public float BoostDuration
	{
		get
		{
			return m_BoostDuration;
		}
	}

	[SerializeField]
	private float m_KillPCGBoostRemainingDuration;
	public float KillPCGBoostRemainingDuration
	{
		get
		{
			return m_KillPCGBoostRemainingDuration;
		}
	}

	[SerializeField]
	private float m_DuckDuration;
	public float DuckDuration
	{
		get
		{
			return m_DuckDuration;
		}
	}

	[SerializeField]
	private int m_NumLives;
	public int NumLives
	{
		get
		{
			return m_NumLives;
		}
	}

	[SerializeField]
	private float m_DefaultCameraTrackOffsetX;
	public float DefaultCameraTrackOffsetX
	{
		get
		{
			return m_DefaultCameraTrackOffsetX;
		}
	}

	[SerializeField]
	private float m_CloseTutorialSuccessDialogueDelay;
	public float CloseTutorialSuccessDialogueDelay
	{
		get
		{
			return m_CloseTutorialSuccessDialogueDelay;
		}
	}

	/// <summary>
	/// The initializer only supplies the value for a new asset or a field not yet serialized; a
	/// value saved on the asset replaces it.
	/// </summary>
	[SerializeField]
	private float mGrabberOutAnimSpeed = 0.2f;
	public float GrabberOutAnimSpeed
	{
		get
		{
			return mGrabberOutAnimSpeed;
		}
	}

	[SerializeField]
	private float mSuccessfulGrabWaitTime;
	public float SuccessfulGrabberWaitTime
	{
		get
		{
			return mSuccessfulGrabWaitTime;
		}
	}

	[SerializeField]
	private float mUnsuccessfulGrabWaitTime;
	public float UnsuccessfulGrabWaitTime
	{
		get
		{
			return mUnsuccessfulGrabWaitTime;
		}
	}

	[SerializeField]
	private float mGrabberInAnimSpeed = 0.6f;
	public float GrabberInAnimSpeed
	{
		get
		{
			return mGrabberInAnimSpeed;
		}
	}

	[SerializeField]
	private float m_MiniGameReactionTime;
	public float MiniGameReactionTime
	{
		get
		{
			return m_MiniGameReactionTime;
		}
	}

	/// <summary>
	/// The length is set on the asset and never checked here; callers receive the array as is.
	/// </summary>
	[SerializeField]
	private int[] m_MiniGameNumSigns;
	public int[] MiniGameNumSigns
	{
		get
		{
			return m_MiniGameNumSigns;
		}
	}

	[SerializeField]
	private float m_MiniGameSignSwapDuration;
	public float MiniGameSignSwapDuration
	{
		get
		{
			return m_MiniGameSignSwapDuration;
		}
	}

	[SerializeField]
	private float[] m_MiniGameSignDisplayDuration;
	public float[] MiniGameSignDisplayDuration
	{
		get { return m_MiniGameSignDisplayDuration; }
	}

	[SerializeField]
	private float m_MiniGameTimer;
	public float MiniGameTimer
	{
		get
		{
			return m_MiniGameTimer;
		}
	}

	[SerializeField]
	private float m_TutorialMiniGameTimer;
	public float TutorialMiniGameTimer
	{
		get
		{
			return m_TutorialMiniGameTimer;
		}
	}

	[SerializeField]
	private float m_MiniGameViewportCamPosX;
	public float MiniGameViewportCamPosX
	{
		get
		{
			return m_MiniGameViewportCamPosX;
		}
	}

	/// <summary>
	/// Like the grabber speeds, 2 here and 5 below are only starting values for new assets.
	/// </summary>
	[SerializeField]
	private float m_MiniGameStartCameraPanSpeed = 2.0f;
	public float MiniGameStartCameraPanSpeed
	{
		get
		{
			return m_MiniGameStartCameraPanSpeed;
		}
	}

	[SerializeField]
	private float m_MiniGameZoomSize = 5.0f;
	public float MiniGameZoomSize
	{
		get
		{
			return m_MiniGameZoomSize;
		}
	}

	[SerializeField]
	private float m_MaxTapJumpTouchDuration;
	public float MaxTapJumpTouchDuration
	{
		get
		{
			return m_MaxTapJumpTouchDuration;
		}
	}
	
	/// <summary>
	/// Stored in centimetres; the getter below turns it into pixels for the current screen.
	/// </summary>
	[SerializeField]
	private float m_MinHighJumpSwipeDistance_cm;
	/// <summary>
	/// Converts centimetres to pixels and squares the result, giving a squared pixel distance that
	/// suits comparison with squared swipe lengths; for example, if 2 cm converts to 100 pixels the
	/// getter returns 10000. It is recomputed on every read.
	/// </summary>
	public float MinHighJumpSwipeDistanceSqr
	{
		get
		{
			return Mathf.Pow(com.draritec.lib.ScreenSize.centimetersToPixels(m_MinHighJumpSwipeDistance_cm), 2);
		}
	}

	[SerializeField]
	private float m_MaxHighJumpAngle;
	public float MaxHighJumpAngle
	{
		get
		{
			return m_MaxHighJumpAngle;
		}
	}

	[SerializeField]
	private float m_MinDuckSwipeDistance_cm;
	/// <summary>
	/// Same conversion as MinHighJumpSwipeDistanceSqr: centimetres to pixels, then squared.
	/// </summary>
	public float MinDuckSwipeDistanceSqr
	{
		get
		{
			return Mathf.Pow(com.draritec.lib.ScreenSize.centimetersToPixels(m_MinDuckSwipeDistance_cm), 2);
		}
	}

	[SerializeField]
	private float m_MaxDuckAngle;
	public float MaxDuckAngle
	{
		get
		{
			return m_MaxDuckAngle;
		}
	}

	[SerializeField]
	private float m_MinSprintSwipeDistance_cm;
	/// <summary>
	/// Same centimetres-to-squared-pixels conversion as the two swipe thresholds above.
	/// </summary>
	public float MinSprintSwipeDistanceSqr
	{
		get
		{
			return Mathf.Pow(com.draritec.lib.ScreenSize.centimetersToPixels(m_MinSprintSwipeDistance_cm), 2);
		}
	}

	[SerializeField]
	private float m_MaxSprintAngle;
	public float MaxSprintAngle
	{
		get
		{
			return m_MaxSprintAngle;
		}
	}

}
