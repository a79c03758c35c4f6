/*
 * Asset holding an ordered list of set-piece entries, handed out one at a time through an internal
 * cursor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SetPieceStats : ScriptableObject
{
	[SerializeField] private List<SetPieceItem> m_SetPieceList;
	
	/// <summary>
	/// Next index to hand out; with three items, GetNext returns items 0, 1 and 2, then null.
	/// </summary>
	private int m_nCurretBlockIndex;
	
	private bool HasBlocks()
	{
		return m_nCurretBlockIndex < m_SetPieceList.Count;
	}
	
	private SetPieceItem GetNext()
	{
		if(m_nCurretBlockIndex >= m_SetPieceList.Count)
			return null;
		
		return m_SetPieceList[m_nCurretBlockIndex++];
	}
}
