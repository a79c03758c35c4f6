/*
 * Pre-creates collectables, obstacles and particle effects, keeping idle objects in pool lists and
 * handed-out objects in active lists. The Get methods take from the front of a pool and record the
 * object as active. The Return methods move it back, reparent it under a root object, reset its
 * transform and deactivate it. Particle effects return themselves through the completion callback
 * registered at creation. m_BlockPool gathers every generated collectable and obstacle.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour
{
	/// <summary>
	/// Parent for every returned block and particle. It is created in Awake, so it exists before
	/// Start fills the pools.
	/// </summary>
	private GameObject m_RootGO ;

	/// <summary>
	/// Parent for newly generated particle effects until they are first returned.
	/// </summary>
	private GameObject m_RootParticleGO;

	[SerializeField]
	private int m_NumCollectables;

	[SerializeField]
	private int m_NumObstacles;

	[SerializeField]
	private int m_NumParticleBases;

	[SerializeField]
	private GameObject m_WheelPrefab = null;

	/// <summary>
	/// Every generated collectable and obstacle, idle or active. GenerateStuff clears it before
	/// refilling.
	/// </summary>
	private List<BlockBase> m_BlockPool;
	private List<Collectable> m_CollectablePool;
	private List<Obstacle> m_ObstaclePool;
	private List<ParticleBase> m_ParticleBasePool;


	/// <summary>
	/// The active lists are created together with their pools on the first generation and are not
	/// cleared when the pools are rebuilt.
	/// </summary>
	private List<Collectable> m_ActiveCollectables;
	private List<Obstacle> m_ActiveObstacles;
	private List<ParticleBase> m_ActiveParticleBases;

	public GameObject RootGO
	{
		get{ return m_RootGO; }
	}

	public GameObject RootParticleGO
	{
		get{ return m_RootParticleGO; }
	}

	public List<Collectable> ActiveCollectables
	{
		get{ return m_ActiveCollectables; }
	}

	public List<Obstacle> ActiveObstacles
	{
		get{ return m_ActiveObstacles; }
	}

	public List<ParticleBase> ActiveParticleBases
	{
		get{ return m_ActiveParticleBases; }
	}

	private void Awake( )
	{
		m_RootGO = new GameObject( );
		m_RootGO.name = "PooledObjects";

		m_RootParticleGO = new GameObject( );
		m_RootParticleGO.name = "RootParticleGO";
	}

	// Use this for initialization
	private void Start( ) 
	{
		GenerateStuff( );
	}
	
	// Update is called once per frame
	private void Update( ) 
	{
		
	}

	/// <summary>
	/// On a repeat call the idle lists are cleared and refilled with new objects; objects created
	/// earlier are not destroyed here.
	/// </summary>
	public void GenerateStuff( )
	{
		if( m_BlockPool == null  )
		{
			m_BlockPool = new List<BlockBase>( );
		}
		else
		{
			m_BlockPool.Clear( );
		}    

		GenerateCollectables( );
		GenerateObstacles( );		
		GenerateParticleBases( );
	}

	private bool GenerateCollectables( )
	{
		if( m_CollectablePool == null )
		{
			m_CollectablePool = new List<Collectable>( );
			m_ActiveCollectables = new List<Collectable>( );
		}
		else
		{
			m_CollectablePool.Clear( );
		}

		// A zero count leaves the pool empty, and GetCollectable then returns null.
		for( int i = 0; i < m_NumCollectables; i++ )
		{
			Collectable collectable = GenerateCollectable( );

			if( collectable != null )
			{
				m_CollectablePool.Add( collectable );
				m_BlockPool.Add( collectable );
			}
		}

		return true;
	}

	private Collectable GenerateCollectable( )
	{
		GameObject go = new GameObject( );

		Collectable collectable = go.AddComponent<Collectable>( );
		go.layer = LayerMask.NameToLayer( "Collectable" );

		// A new collectable starts under this manager's parent, not the pool root; it moves under
		// the root only when returned.
		collectable.gameObject.transform.parent = transform.parent;
		collectable.PoolManager = this;
		return collectable;
	}


	public Collectable GetCollectable( )
	{
		Collectable collectable = null;

		if( m_CollectablePool.Count == 0 )
		{
			return null;
		}

		// Objects are taken from the front and returned to the back, so idle objects are reused in
		// first-in, first-out order.
		collectable = m_CollectablePool[0];

		m_CollectablePool.RemoveAt( 0 );

		m_ActiveCollectables.Add( collectable );

		// Only the sprite is re-enabled here. This method does not reactivate a GameObject that
		// ReturnToPool deactivated.
		collectable.SpriteRenderer.enabled = true;
		return collectable;
	}

	public void ReturnAllCollectables( )
	{
		for( int i = 0; i < m_ActiveCollectables.Count; ++i )
		{
			Collectable collectable = m_ActiveCollectables[i];

			m_CollectablePool.Add( collectable );

			//Move into pool GameObject tree and disable
			collectable.gameObject.layer = LayerMask.NameToLayer( "Collectable" );
			ReturnToPool( collectable );
		}
		// The list is cleared once after the loop rather than by removing items while the loop
		// indexes it.
		m_ActiveCollectables.Clear( );
	}

	public void ReturnCollectable( Collectable collectable )
	{
		m_ActiveCollectables.Remove( collectable );

		m_CollectablePool.Add( collectable );

		collectable.gameObject.layer = LayerMask.NameToLayer( "Collectable" );
		ReturnToPool( collectable );
	}

	private bool GenerateObstacles( )
	{
		if( m_ObstaclePool == null )
		{
			m_ObstaclePool = new List<Obstacle>( );
			m_ActiveObstacles = new List<Obstacle>( );
		}
		else
		{
			m_ObstaclePool.Clear( );
		}

		for( int i = 0; i < m_NumObstacles; i++ )
		{
			Obstacle obstacle = GenerateObstacle( );

			if( obstacle != null )
			{
				m_ObstaclePool.Add( obstacle );
				m_BlockPool.Add( obstacle );
			}
		}

		return true;
	}

	private Obstacle GenerateObstacle( )
	{
		GameObject go = new GameObject( );
		Obstacle obstacle = go.AddComponent<Obstacle>( );

		go.layer = LayerMask.NameToLayer( "Obstacle" );

		// Wheel Prefab shouldn't be null!
		obstacle.SetUpWheels( 2, m_WheelPrefab );

		obstacle.PoolManager = this;

		// Set kinematic so gravity and forces do not move pooled obstacles.
		obstacle.GetComponent<Rigidbody2D>( ).isKinematic = true;

		return obstacle;
	}

	public Obstacle GetObstacle( )
	{
		Obstacle obstacle = null;

		// Returns null when the pool is empty, because the pool does not grow on demand.
		if( m_ObstaclePool.Count > 0 )
		{
			obstacle = m_ObstaclePool[0];

			m_ObstaclePool.RemoveAt( 0 );

			m_ActiveObstacles.Add( obstacle );

			obstacle.SpriteRenderer.enabled = true;
		}

		return obstacle;
	}

	public void ReturnObstacle( Obstacle obstacle )
	{
		m_ObstaclePool.Add( obstacle );

		m_ActiveObstacles.Remove( obstacle );


		obstacle.gameObject.layer = LayerMask.NameToLayer( "Obstacle" );
		ReturnToPool( obstacle );
	}


	private bool GenerateParticleBases( )
	{
		if( m_ParticleBasePool == null )
		{
			m_ParticleBasePool = new List<ParticleBase>( );
			m_ActiveParticleBases = new List<ParticleBase>( );
		}
		else
		{
			m_ParticleBasePool.Clear( );
		}


		for( int i = 0; i < m_NumParticleBases; i++ )
		{
			ParticleBase particleBase = GenerateParticleBase( );

			if( particleBase != null )
			{
				// The completion callback lets a finished effect come back through
				// OnParticleEffectComplete and ReturnParticle without the caller returning it.
				particleBase.Transform.parent = m_RootParticleGO.transform;
				particleBase.RegisterCallback( this.OnParticleEffectComplete );
				m_ParticleBasePool.Add( particleBase );
			}


		}

		return true;
	}

	public void OnParticleEffectComplete( ParticleBase particleEffect )
	{
		ReturnParticle( particleEffect );
	}

	[SerializeField]
	GameObject particleSystemPrefab = null;

	private ParticleBase GenerateParticleBase( )
	{
		//Create the new GO
		GameObject particleSystemGO =  GameObject.Instantiate( particleSystemPrefab ) as GameObject;

		ParticleSystem ps = particleSystemGO.GetComponent<ParticleSystem>( );

		particleSystemGO.name = "ParticleSystem";

		ParticleBase particleBase = particleSystemGO.GetComponent<ParticleBase>( );



		particleBase.ParticleSystem = ps;

		// Put it in the Debris sorting layer
		ps.GetComponent<Renderer>().sortingLayerName = "Debris";


		return particleBase;
	}


	public ParticleBase GetParticleBase( )
	{
		ParticleBase particleBase = null;

		if( m_ParticleBasePool.Count > 0 )
		{
			particleBase = m_ParticleBasePool[0];

			m_ParticleBasePool.RemoveAt( 0 );

			m_ActiveParticleBases.Add( particleBase );
		}

		return particleBase;
	}


	private void ReturnToPool( BlockBase block )
	{
		GameObject blockGO = block.gameObject;
		Transform blockTransform = blockGO.transform;

		// Iterate through the children and return them to the pool if they are collectables
		for( int i = blockTransform.childCount - 1; i >= 0; --i )
		{

			GameObject child = blockTransform.GetChild( i ).gameObject;

			// Only children tagged CollectableGroupItem are returned; other children stay attached
			// and are deactivated with the block.
			if( child.tag == "CollectableGroupItem" )
			{
				ReturnCollectable( child.GetComponent<Collectable>( ) );
			}
		}


		blockTransform.parent = m_RootGO.transform;
		blockTransform.localPosition = Vector3.zero;
		// An Euler angle of zero is the identity rotation.
		blockTransform.localRotation = Quaternion.Euler( Vector3.zero );
		block.SpriteRenderer.enabled = false;

		blockGO.SetActive( false );
	}
	

	public void ReturnParticle( ParticleBase particle )
	{
		m_ParticleBasePool.Add( particle );
		m_ActiveParticleBases.Remove( particle );

		GameObject particleGO = particle.gameObject;

		Transform particleGOTransform = particleGO.transform;

		// Returned effects go under m_RootGO, not the particle root they were created under.
		particleGOTransform.parent = m_RootGO.transform;
		particleGOTransform.localPosition = Vector3.zero;
		particleGOTransform.localRotation = Quaternion.Euler( Vector3.zero );



		particle.SetSprite( null );

		// Stop clears the wrapper's playing flag, so its Update cannot fire the completion
		// callback again for this run.
		particle.Stop( );

		particleGO.SetActive( false );
	}
}
