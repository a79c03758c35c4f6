/*
 * Holds inspector-set lists of prefabs by category, each entry carrying a weight, and picks
 * entries at random in proportion to that weight. Start caches each list's weight total. The
 * pickers pass that total, with the list, to RandomRoulette.RandomIndex and return the chosen
 * prefab's CollectableStats or ObstacleStats component. Weights must be set before Start, because
 * later changes through Weighting do not update the cached totals.
 */
using UnityEngine;

 /// <summary>
 /// One weighted entry in a category list, serializable so its fields show in the inspector. The
 /// weight defaults to 1, so an untouched entry counts equally with others.
 /// </summary>
 [System.Serializable]
public class AvailableStuff : IWeighting
{
	public GameObject Prefab
	{
		get { return m_Prefab; }
	}

	public int MaxItems
	{
		get { return m_MaxItems; }
		set { m_MaxItems = value; }
	}

	public int NumItems
	{
		get { return m_NumItems; }
		set { m_NumItems = value; }
	}
	
	
	/// <summary>
	/// Implements IWeighting so RandomRoulette can read the weight; it returns the same value as
	/// the Weighting property.
	/// </summary>
	public int GetWeighting( )
	{
		return m_Weighting;
	}
	
	[SerializeField]
	public string name;
	[SerializeField]
	public GameObject m_Prefab;

	[SerializeField]
	private int m_MaxItems = -1;

	private int m_NumItems = 0;

	[SerializeField]
	private int m_Weighting = 1;


	public int Weighting
	{
		get { return m_Weighting; }
		set { m_Weighting = value; }
	}
}

public class StuffFactory : MonoBehaviour
{
	[SerializeField]
	public AvailableStuff[] m_Collectables;
	[SerializeField]
	public AvailableStuff[] m_SingleBlocks;
	[SerializeField]
	public AvailableStuff[] m_SingleHazards;
	[SerializeField]
	public AvailableStuff[] m_SingleDucks;
	[SerializeField]
	public AvailableStuff[] m_SingleRamps;
	[SerializeField]
	public AvailableStuff[] m_LongDoubles;
	[SerializeField]
	public AvailableStuff[] m_HighDoubles;
	[SerializeField]
	public AvailableStuff[] m_MidAirSingles;
	[SerializeField]
	public AvailableStuff[] m_MidAirDoubles;
	[SerializeField]
	public AvailableStuff[] m_CarSections;
	[SerializeField]
	public AvailableStuff[] m_SetPieces;




	private int m_nCollectableWeightingSum;
	private int m_nSingleBlockWeightingSum;
	private int m_nSingleHazardWeightingSum;
	private int m_nSingleDuckWeightingSum;
	private int m_nSingleRampWeightingSum;
	private int m_nLongDoubleWeightingSum;
	private int m_nHighDoubleWeightingSum;
	private int m_nMidAirSingleWeightingSum;
	private int m_nMidAirDoubleWeightingSum;
	private int m_nCarSectionWeightingSum;
	private int m_nSetPieceWeightingSum;

	// Use this for initialization
	private void Awake( ) 
	{
		
	}



	// Use this for initialization
	private void Start ()
	{
		// SumWeighting reads each array's Length, so every category array must be non-null when
		// Start runs.
		m_nCollectableWeightingSum 		= SumWeighting( m_Collectables );
		m_nSingleBlockWeightingSum 		= SumWeighting( m_SingleBlocks );
		m_nSingleHazardWeightingSum 	= SumWeighting( m_SingleHazards );
		m_nSingleDuckWeightingSum 		= SumWeighting( m_SingleDucks );
		m_nSingleRampWeightingSum 		= SumWeighting( m_SingleRamps );
		m_nHighDoubleWeightingSum 		= SumWeighting( m_HighDoubles );
		m_nLongDoubleWeightingSum 		= SumWeighting( m_LongDoubles );
		m_nMidAirSingleWeightingSum		= SumWeighting( m_MidAirSingles );
		m_nMidAirDoubleWeightingSum		= SumWeighting( m_MidAirDoubles );
		m_nCarSectionWeightingSum		= SumWeighting( m_CarSections );
		m_nSetPieceWeightingSum		= SumWeighting( m_SetPieces );
	}
	
	// Update is called once per frame
	private void Update ()
	{
	}

	/// <summary>
	/// Example: weights 1, 3 and 2 give 6, and an empty list gives 0.
	/// </summary>
	private int SumWeighting( AvailableStuff[] stuffList )
	{
		int nSumWeighting = 0;

		for( int i = 0; i < stuffList.Length; ++i )
		{
			nSumWeighting += stuffList[i].GetWeighting( );
		}

		return nSumWeighting;
	}

	public CollectableStats GetRandomCollectable( )
	{
		// The roulette result is used as an index directly, without the -1 and null checks that
		// GetRandomPrefab makes.
		int nWeight = RandomRoulette.RandomIndex( m_Collectables, m_nCollectableWeightingSum );

		AvailableStuff stuff = m_Collectables[nWeight];

		return stuff.Prefab.GetComponent<CollectableStats>( );
	}



	public ObstacleStats GetRandomObstacle( EBlockType eBlockType )
	{
		// A type without a case here returns null, as does any type whose list yields no prefab.
		switch( eBlockType )
		{
			case EBlockType.SingleBlock:	return GetRandomObstacle( m_SingleBlocks, m_nSingleBlockWeightingSum );
			case EBlockType.SingleHazard:	return GetRandomObstacle( m_SingleHazards, m_nSingleHazardWeightingSum );
			case EBlockType.SingleDuck:		return GetRandomObstacle( m_SingleDucks, m_nSingleDuckWeightingSum );
			case EBlockType.SingleRamp:		return GetRandomObstacle( m_SingleRamps, m_nSingleRampWeightingSum );
			case EBlockType.LongDouble:		return GetRandomObstacle( m_LongDoubles, m_nLongDoubleWeightingSum );
			case EBlockType.HighDouble:		return GetRandomObstacle( m_HighDoubles, m_nHighDoubleWeightingSum );

			case EBlockType.CarSection:		return GetRandomObstacle( m_CarSections, m_nCarSectionWeightingSum );
		}

		return null;
	}


	public ObstacleStats GetRandomMidAirBlock( EMidAirBlockType eMidAirBlockType )
	{
		// Mid-air types have their own enum and lists but share the same obstacle picker.
		switch( eMidAirBlockType )
		{
			case EMidAirBlockType.MidAirSingle:	return GetRandomObstacle( m_MidAirSingles, m_nMidAirSingleWeightingSum );
			case EMidAirBlockType.MidAirDouble:	return GetRandomObstacle( m_MidAirDoubles, m_nMidAirDoubleWeightingSum );
		}

		return null;
	}

	/// <summary>
	/// This overload works on any list and total. It returns null if no prefab is drawn or the
	/// prefab has no CollectableStats.
	/// </summary>
	public CollectableStats GetRandomCollectable( AvailableStuff[] randomItemList, int nWeightingSum )
	{
		GameObject prefab = GetRandomPrefab( randomItemList, nWeightingSum );

		if( prefab == null )
		{
			return null;
		}

		CollectableStats collectable = prefab.GetComponent<CollectableStats>( );

		if( collectable == null )
		{
		}

		return collectable;
	}

	private ObstacleStats GetRandomObstacle( AvailableStuff[] randomItemList, int nWeightingSum )
	{
		GameObject prefab = GetRandomPrefab( randomItemList, nWeightingSum );

		if( prefab == null )
		{
			return null;
		}

		// GetComponent returns null when the prefab lacks ObstacleStats, and that null is returned
		// to the caller unchanged.
		ObstacleStats obstacle = prefab.GetComponent<ObstacleStats>( );
		
		if( obstacle == null )
		{
		}

		return obstacle;
	}

	/// <summary>
	/// Returns null for a roulette result of -1, a null entry, or an entry with no prefab; only the
	/// last two log a warning.
	/// </summary>
	private GameObject GetRandomPrefab( AvailableStuff[] randomItemList, int nWeightingSum )
	{
		int nIndex = RandomRoulette.RandomIndex( randomItemList, nWeightingSum );

		if( nIndex == -1 )
		{
			return null;
		}



		AvailableStuff availableItem = randomItemList[nIndex];

		if( availableItem == null )
		{
			Debug.LogWarning( "Unable to get random block from " +randomItemList+" random index: "+nIndex );
			return null;
		}

		if( availableItem.Prefab == null )
		{
			Debug.LogWarning( "Prefab is null!" );
			return null;
		}

		return availableItem.Prefab;
	}

	public ObstacleStats GetRandomSingleHazard( )
	{
		// This picker and those below index their list with the roulette result and read
		// ObstacleStats from the prefab without null checks.
		int nWeight = RandomRoulette.RandomIndex( m_SingleHazards, m_nSingleHazardWeightingSum );
		
		AvailableStuff stuff = m_SingleHazards[nWeight];
		
		return stuff.Prefab.GetComponent<ObstacleStats>( );
	}

	public ObstacleStats GetRandomSingleDuck( )
	{
		int nWeight = RandomRoulette.RandomIndex( m_SingleDucks, m_nSingleDuckWeightingSum );

		AvailableStuff stuff = m_SingleDucks[nWeight];
		
		return stuff.Prefab.GetComponent<ObstacleStats>( );
	}



	public ObstacleStats GetRandomSingleRamp( )
	{
		int nWeight = RandomRoulette.RandomIndex( m_SingleRamps, m_nSingleRampWeightingSum );

		AvailableStuff stuff = m_SingleRamps[nWeight];

		return stuff.Prefab.GetComponent<ObstacleStats>( );
	}



	public ObstacleStats GetRandomLongDouble( )
	{
		int nWeight = RandomRoulette.RandomIndex( m_LongDoubles, m_nLongDoubleWeightingSum );

		AvailableStuff stuff = m_LongDoubles[nWeight];

		return stuff.Prefab.GetComponent<ObstacleStats>( );
	}



	public ObstacleStats GetRandomHighDouble( )
	{
		int nWeight = RandomRoulette.RandomIndex( m_HighDoubles, m_nHighDoubleWeightingSum );

		AvailableStuff stuff = m_HighDoubles[nWeight];

		return stuff.Prefab.GetComponent<ObstacleStats>( );
	}



	public ObstacleStats GetRandomMidAirSingle( )
	{
		int nWeight = RandomRoulette.RandomIndex( m_MidAirSingles, m_nMidAirSingleWeightingSum );

		AvailableStuff stuff = m_MidAirSingles[nWeight];
		
		return stuff.Prefab.GetComponent<ObstacleStats>( );
	}


	public ObstacleStats GetRandomMidAirDouble( )
	{
		int nWeight = RandomRoulette.RandomIndex( m_MidAirDoubles, m_nMidAirDoubleWeightingSum );

		AvailableStuff stuff = m_MidAirDoubles[nWeight];
		
		return stuff.Prefab.GetComponent<ObstacleStats>( );
	}

	public ObstacleStats GetRandomCarSection( )
	{
		int nWeight = RandomRoulette.RandomIndex( m_CarSections, m_nCarSectionWeightingSum );

		AvailableStuff stuff = m_CarSections[nWeight];
		
		return stuff.Prefab.GetComponent<ObstacleStats>( );
	}

	/// <summary>
	/// Set pieces are reached only through this method; GetRandomObstacle's switch has no case for
	/// them.
	/// </summary>
	public ObstacleStats GetRandomSetPiece( )
	{
		int nWeight = RandomRoulette.RandomIndex( m_SetPieces, m_nSetPieceWeightingSum );
		
		AvailableStuff stuff = m_SetPieces[nWeight];
		
		return stuff.Prefab.GetComponent<ObstacleStats>( );
	}
}
