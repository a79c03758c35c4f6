/*
 * Supplies an int weight; RandomRoulette sums these weights to pick an index.
 */
using UnityEngine;

public interface IWeighting
{
	int GetWeighting( );
}
