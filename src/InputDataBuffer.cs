/*
 * Keeps recorded runner frames in order from oldest to newest, drawing them from a fixed pool
 * built in the constructor. AddInputData moves one pooled object to the end of the buffer, and
 * RemoveObsoleteData hands a prefix back to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputDataBuffer
{
	private List< InputData > m_InputDataPool;
	private List< InputData > m_InputDataBuffer;

	public InputDataBuffer(int nBufferSize)
	{
		m_InputDataPool = new List< InputData >();
		m_InputDataBuffer = new List< InputData >();

		for( int i=0; i < nBufferSize; i++ )
		{
			InputData data = new InputData();
			m_InputDataPool.Add( data );
		}
	}

	public void Clear()
	{
		m_InputDataPool.AddRange( m_InputDataBuffer );
		m_InputDataBuffer.Clear();
	}

	/// <summary>
	/// Takes one pooled object on each call, so no more than nBufferSize entries can be held at
	/// once; the values are copied, so the caller may reuse its own object.
	/// </summary>
	public void AddInputData( InputData data )
	{
		InputData newData = m_InputDataPool[0];

		m_InputDataPool.RemoveAt( 0 );
		newData.CopyFrom( data );

		m_InputDataBuffer.Add( newData );
	}

	public void RemoveObsoleteData( InputData data )
	{
		// This is linear search
		int indexOfInputToRemove = m_InputDataBuffer.FindIndex( ( InputData a ) => { return a == data; } );
		if( indexOfInputToRemove == -1 )
			return;

		// Removes the match and everything older: with buffer [a,b,c,d] and data b, count is 2 and
		// a and b go back to the pool.
		int count = indexOfInputToRemove + 1;

		m_InputDataPool.AddRange( m_InputDataBuffer.GetRange( 0, count ) );
		m_InputDataBuffer.RemoveRange( 0, count );
	}

    public InputData GetLeadSheepInputData()
    {
        if (m_InputDataBuffer.Count == 0)
            return null;
        
        return m_InputDataBuffer[m_InputDataBuffer.Count - 1];
    }

	/// <summary>
	/// Walks back from the newest entry, adding the x gaps between neighbours. The sum equals the
	/// newest x minus the entry's x: with x values 0,1,2,3 and distance 1.5 it returns the entry at
	/// x 1. It returns null if no entry is far enough back, and a negative distance returns the
	/// newest entry.
	/// </summary>
	public InputData GetInputDataForDistance( float fDistance )
	{
		int indexOfLastInput = m_InputDataBuffer.Count - 1;
		float fAccruedDistance = 0.0f;
		InputData inputRetVal = null;

		// A distance of zero gives the newest entry; like the loop, this indexing requires a
		// buffer that is not empty.
		if( fDistance == 0 )
		{
			return m_InputDataBuffer[indexOfLastInput];
		}
		else
		{
            // find the position of the leader in the rank
		    float leaderXPosition = m_InputDataBuffer[indexOfLastInput].Position.x;
			for(int i=indexOfLastInput; i>=0; i--)
			{
				inputRetVal = m_InputDataBuffer[i];
				fAccruedDistance += leaderXPosition - inputRetVal.Position.x;

				if( fAccruedDistance >= fDistance ) 
				{
					return inputRetVal;
				}
                leaderXPosition = m_InputDataBuffer[i].Position.x;
			}
		}

		return null;
	}
}
