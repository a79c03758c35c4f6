/*
 * Returns destruction-effect objects by index; out-of-range indexes throw
 * IndexOutOfRangeException.
 */
using UnityEngine;

public class DestructionTypes : ScriptableObject
{
	[SerializeField]
	private GameObject[] m_DestructionEffects;

	public GameObject GetDestructioneffect(int index)
	{
		return m_DestructionEffects[index];
	}
}
