/*
 * Plays a particle system on the configured sorting layer and passes its GameObject to
 * ObjectPoolController.Destroy after one start lifetime. If no ParticleSystem is found, Awake
 * removes this component.
 */
using UnityEngine;

public class PooledParticleEffect : MonoBehaviour
{
	public ParticleSystem m_ParticleSystem;

	public string m_SortingLayer;

	void Awake()
	{
		if( m_ParticleSystem == null )
		{
			m_ParticleSystem = GetComponent<ParticleSystem>( );

			if( m_ParticleSystem == null )
			{
				Destroy( this );
			}
		}
	}

	// Use this for initialization
	void Start( ) 
	{
		GetComponent<Renderer>( ).sortingLayerName = m_SortingLayer;
		m_ParticleSystem.Play( );

		Invoke( "End", m_ParticleSystem.startLifetime );
	}

	void End( )
	{
		ObjectPoolController.Destroy( gameObject );
	}
}
