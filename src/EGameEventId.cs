/*
 * Game event ids; Max equals 7, the count before it, and None comes after it.
 */
using UnityEngine;
using com.draritec.lib;

public enum EGameEventId
{
	PCGEnabled, PCGDisabled, PCGCleared, BoostStarted, BoostEnded, MiniGameStarted, MiniGameEnded, Max, None
}
