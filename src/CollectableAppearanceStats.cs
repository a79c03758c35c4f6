/*
 * Holds five read-only float settings for collectables, one per placement context (ground,
 * obstacle, jump path, mid-air block, mid-air jump path), set on the asset and exposed through
 * getters; Start and Update have empty bodies.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CollectableAppearanceStats : ScriptableObject
{
	[SerializeField]
	private float m_GroundAppearance;
	public float GroundAppearance
	{
		get
		{
			return m_GroundAppearance;
		}
	}
	
	[SerializeField]
	private float m_ObstacleAppearance;
	public float ObstacleAppearance
	{
		get
		{
			return m_ObstacleAppearance;
		}
	}
	
	[SerializeField]
	private float m_JumpPathAppearance;
	public float JumpPathAppearance
	{
		get
		{
			return m_JumpPathAppearance;
		}
	}
	
	[SerializeField]
	private float m_MidAirBlockAppearance;
	public float MidAirBlockAppearance
	{
		get
		{
			return m_MidAirBlockAppearance;
		}
	}
	
	[SerializeField]
	private float m_MidAirJumpPathAppearance;
	public float MidAirJumpPathAppearance
	{
		get
		{
			return m_MidAirJumpPathAppearance;
		}
	}
	
	void Start ()
	{
	
	}

		void Update ()
		{
	
		}
}
