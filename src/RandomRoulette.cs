/*
 * Weighted random choice: each overload draws a value in the range from 0 to the sum and walks the
 * weights. It returns the first index whose running total exceeds the drawn value, or -1 if none
 * does.
 */
using UnityEngine;

public class RandomRoulette
{
	/// <summary>
	/// The sum should equal the total of all weights; if the sum is larger, draws past the total
	/// return -1.
	/// </summary>
	public static int RandomIndex( IWeighting[] list, int nWeightingSum )
	{
		// The int Random.Range excludes its maximum: weights 2 and 3 with sum 5 give draws 0-1 for
		// index 0 and draws 2-4 for index 1.
		int nRandomValue = Random.Range( 0, nWeightingSum );
		int nTempValue = 0;
		
		for( int i = 0; i < list.Length; ++i )
		{
			nTempValue += list[ i ].GetWeighting( );
			
			if( nRandomValue < nTempValue )
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public static int RandomIndex( int[] list, int nWeightingSum )
	{
		int nRandomValue = Random.Range( 0, nWeightingSum );
		int nTempValue = 0;
		
		for( int i = 0; i < list.Length; ++i )
		{
			nTempValue += list[ i ];
			
			if( nRandomValue < nTempValue )
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public static int RandomIndex( float[] list, float fWeightingSum )
	{
		float fRandomValue = Random.Range( 0, fWeightingSum );
		float fTempValue = 0;
		
		for( int i = 0; i < list.Length; ++i )
		{
			fTempValue += list[ i ];
			
			if( fRandomValue < fTempValue )
			{
				return i;
			}
		}
		
		return -1;
	}
}
