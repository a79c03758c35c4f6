/*
 * Holds jump heights and speed for one sheep type; SetPlayerControllerStats copies the three
 * values onto a PlayerController, and SheepSetup.CreateCharacter calls it for each character it
 * builds.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SheepStats : ScriptableObject
{
	[SerializeField]
	private float m_MaxTapJumpHeight;
	public float MaxTapJumpHeight
	{
		get
		{
			return m_MaxTapJumpHeight;
		}
	}

	[SerializeField]
	private float m_MaxHighJumpHeight;
	public float MaxHighJumpHeight
	{
		get
		{
			return m_MaxHighJumpHeight;
		}
	}

	[SerializeField]
	private float m_Speed;
	public float Speed
	{
		get
		{
			return m_Speed;
		}
	}
	
	public void SetPlayerControllerStats(PlayerController playerController)
	{
		playerController.MaxTapJumpHeight 	= m_MaxTapJumpHeight;
		playerController.MaxHighJumpHeight  = m_MaxHighJumpHeight;
		playerController.Speed 				= m_Speed;
	}
}
