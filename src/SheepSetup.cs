/*
 * Describes one sheep character and builds it: CreateCharacter instantiates the prefab, finds a
 * PlayerController on it or its children, copies in the sound names and sort order, then applies
 * the SheepStats values. It logs an error and returns null when the prefab or the controller is
 * missing.
 */
using UnityEngine;

[System.Serializable]
public class SheepSetup : ScriptableObject
{
	[SerializeField]
	private SheepStats m_Stats;

	[SerializeField]
	private GameObject m_Prefab;

	[SerializeField]
	private string m_SheepDeathSound;

	[SerializeField]
	private string m_SheepJumpSound;

	[SerializeField]
	private int m_SortOrder;

	public PlayerController CreateCharacter()
	{
		if (m_Prefab == null)
		{
			Debug.LogError("No prefab set - check setup!");
			return null;
		}

		GameObject go = Object.Instantiate(m_Prefab) as GameObject;

		PlayerController prefabComponent = go.GetComponentInChildren<PlayerController>();

		if (prefabComponent == null)
		{
			Debug.LogError("No Player Controller component found - check setup!");
			return null;
		}

		prefabComponent.SheepDeathSound = m_SheepDeathSound;
		prefabComponent.SheepJumpSound = m_SheepJumpSound;
		prefabComponent.SortOrder = m_SortOrder;

		m_Stats.SetPlayerControllerStats(prefabComponent);

		return prefabComponent;
	}
}
