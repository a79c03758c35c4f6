/*
 * Tracks a boost charge normalised to 0..1. AddBoost fills it, StartBoost lets Update drain it,
 * and the throttle display follows each change. While draining, the code sends PCGDisabled once
 * when the charge drops below a threshold and sends BoostEnded when the charge empties.
 */
using UnityEngine;
using com.draritec.lib;

public class Boost : MonoBehaviour
{
	#region members
	private bool m_bIsRunning;
	public bool IsRunning { get { return m_bIsRunning; } }

	private bool m_bDisablePCG;
	
	private float m_fKillPCGBoostFactor;
	
	private float m_fBoostChargeRemaining;
	private float m_fBoostChargeFactor;
	
	private float m_fBoostDrainFactor;
	#endregion
	
	#region Unity Callbacks
	//_____________________________________________________
	private void Start()
	{
		// Rates come from game stats. With 20 collectables per boost, AddBoost(1) adds 0.05 of a
		// full charge, and a 5 second duration drains a full charge in 5 seconds.
		m_fBoostChargeFactor = 1f / MonoSingleton<GameManager>.Instance.GameStats.NumCollectablesForBoost;
		m_fBoostDrainFactor = 1f / MonoSingleton<GameManager>.Instance.GameStats.BoostDuration;
		
		// This sets the threshold as a fraction of full charge: 1.5 s remaining out of 5 gives
		// 0.3.
		m_fKillPCGBoostFactor = MonoSingleton<GameManager>.Instance.GameStats.KillPCGBoostRemainingDuration / MonoSingleton<GameManager>.Instance.GameStats.BoostDuration;
	}
	
	//_____________________________________________________
	private void Update()
	{
		if(m_bIsRunning)
		{
			m_fBoostChargeRemaining -= Time.deltaTime * m_fBoostDrainFactor;
			
			if(m_bDisablePCG && m_fBoostChargeRemaining < m_fKillPCGBoostFactor)
			{
				m_bDisablePCG = false;
				EventManager.SendGameEvent(EGameEventId.PCGDisabled);
			}
			
			if(m_fBoostChargeRemaining <= 0)
			{
				m_fBoostChargeRemaining = 0;
				
				m_bIsRunning = false;
				EventManager.SendGameEvent(EGameEventId.BoostEnded);
			}
			
			// The charge and events above are processed before this check, so they still happen
			// when there is no in-game HUD.
			if(MonoSingleton<GUIManager>.Instance.HandlerInGame == null) return;

			MonoSingleton<GUIManager>.Instance.HandlerInGame.Throttle.SetBoostValue(m_fBoostChargeRemaining);
		}
	}
	#endregion
	
	//_____________________________________________________
	public void AddBoost(float fBoostAmount)
	{
		m_fBoostChargeRemaining += fBoostAmount * m_fBoostChargeFactor;
		m_fBoostChargeRemaining = Mathf.Min(1, m_fBoostChargeRemaining);

		if(MonoSingleton<GUIManager>.Instance.HandlerInGame == null) return;

		// The cue plays only while the displayed value, not yet updated, is below 1. A charge that
		// reaches 1 plays the "available" cue instead.
		if(MonoSingleton<GUIManager>.Instance.HandlerInGame.Throttle.chargedValue < 1)
		{
			if(m_fBoostChargeRemaining < 1)
			{
				AudioController.Play("HUD_Boost_Collect");
			}
			else
			{
				AudioController.Play("HUD_Boost_Available");
			}
		}
		
		MonoSingleton<GUIManager>.Instance.HandlerInGame.Throttle.SetBoostValue(m_fBoostChargeRemaining);
	}

	//_____________________________________________________
	public void StartBoost()
	{
		EventManager.SendGameEvent(EGameEventId.BoostStarted);
		m_bIsRunning = true;
		m_bDisablePCG = true;
		
		AudioController.Play("HUD_Boost_Activated");
	}
	
	//_____________________________________________________
	public void Reset()
	{
		// The running state is untouched. If a boost is running, the next Update drives the charge
		// below 0 and ends the boost.
		m_fBoostChargeRemaining = 0;
		MonoSingleton<GUIManager>.Instance.HandlerInGame.Throttle.SetBoostValue(m_fBoostChargeRemaining);
	}
}
