/*
 * Serializable pair of a block type and its stats, exposed read-only, for one entry of a set
 * piece.
 */
using UnityEngine;
using System;

[Serializable]
public class SetPieceItem
{
	[SerializeField] private EBlockType m_BlockType;
	[SerializeField] private BlockStats m_BlockStats;

	public EBlockType BlockType { get { return m_BlockType; } }
	public BlockStats BlockStats { get { return m_BlockStats; } }
}
