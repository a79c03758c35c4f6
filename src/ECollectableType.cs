/*
 * Places a grass collectable can appear; Max equals 4, the count before it.
 */
using UnityEngine;

public enum ECollectableType
{
	GrassInMidAir, GrassInJumpPath, GrassOnRoad, GrassOnVerticalBlock, Max
}
