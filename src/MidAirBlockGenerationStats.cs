/*
 * Same pattern as BlockGenerationStats with a 4 by 4 default table: OnEnable builds four rows of
 * four zeros only when the list is null, keeping any saved rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class MidAirBlockGenerationStats : ScriptableObject
{
	[SerializeField]
	List<BlockGenerationRow> m_MidAirBlockGenerationList;
	public List<BlockGenerationRow> MidAirBlockGenerationList
	{
		get {
			return m_MidAirBlockGenerationList;
		}
	}

	void OnEnable()
	{
		if (m_MidAirBlockGenerationList == null)
		{
			m_MidAirBlockGenerationList = new List<BlockGenerationRow>();
			const int NUM_BLOCKS = 4;
			for (int i = 0; i < NUM_BLOCKS; ++i)
			{
				AddRow(m_MidAirBlockGenerationList, NUM_BLOCKS); // on init, add default values
			}
		}
	}
	
	void AddRow(List<BlockGenerationRow> list, int nNumBlocks)
	{
		BlockGenerationRow row = new BlockGenerationRow(nNumBlocks);
		list.Add(row);
	}
}
