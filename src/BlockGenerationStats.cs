/*
 * Stores a serialized square table of floats, one BlockGenerationRow per row, to be filled in on
 * the asset; BlockGenerationStats builds a default 10 by 10 table of zeros when it is enabled with
 * no list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BlockGenerationRow
{
	[SerializeField]
	float[] m_BlockGenerationValues;
	public float[] BlockGenerationValues
	{
		get {
			return m_BlockGenerationValues;
		}
	}

	/// <summary>
	/// Every value starts at 0, and nNumBlocks sets the row length, which OnEnable makes equal to
	/// the number of rows.
	/// </summary>
	public BlockGenerationRow(int nNumBlocks)
	{
		m_BlockGenerationValues = new float[nNumBlocks];
	}
}

[System.Serializable]
public class BlockGenerationStats : ScriptableObject
{	
	[SerializeField]
	List<BlockGenerationRow> m_BlockGenerationList;
	public List<BlockGenerationRow> BlockGenerationList
	{
		get {
			return m_BlockGenerationList;
		}
	}

	void OnEnable()
	{
		// The null check keeps a table already loaded from the asset, so the defaults are built
		// only when there is none.
		if (m_BlockGenerationList == null)
		{
			m_BlockGenerationList = new List<BlockGenerationRow>();
			const int NUM_BLOCKS = 10;
			for (int i = 0; i < NUM_BLOCKS; ++i)
			{
				AddRow(m_BlockGenerationList, NUM_BLOCKS); // on init, add default values
			}
		}
	}

	void AddRow(List<BlockGenerationRow> list, int nNumBlocks)
	{
		BlockGenerationRow row = new BlockGenerationRow(nNumBlocks);
		list.Add(row);
	}
}
