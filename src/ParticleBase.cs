/*
 * Wraps a ParticleSystem with playing and paused flags so an owner can learn when an effect has
 * finished. Play restarts the system, and Update polls IsAlive, including child systems. Once no
 * particles remain, Update clears the flags and calls OnComplete, which invokes the single
 * registered callback. ParticleSystem must be assigned before Start, because Start calls Play.
 */
using UnityEngine;

public class ParticleBase : MonoBehaviour 
{
    private ParticleSystem m_ParticleSystem;
    private bool m_bIsPlaying;
    private bool m_bIsPaused;

	private Transform m_Transform;

	public delegate void OnParticleEffectComplete( ParticleBase particleEffect );
    private OnParticleEffectComplete m_OnCompleteCallback;

	public ParticleSystem ParticleSystem
    {
        get { return m_ParticleSystem; }
        set { m_ParticleSystem = value; }
    }


	public Transform Transform
	{
		get { return m_Transform; }
	}


    private void Awake( )
    {
		m_Transform = gameObject.transform;
    }

    private void Start()
    {
        Play( );
    }

    public void SetSprite( Sprite s )
    {
		if( s == null )
		{
			m_ParticleSystem.GetComponent<Renderer>( ).material.mainTexture = null;
		}
		else
		{
			m_ParticleSystem.GetComponent<Renderer>( ).material.mainTexture = s.texture;
		}
    }

    public void RegisterCallback( OnParticleEffectComplete callback )
    {
        // A later registration replaces an earlier one, because only one callback is held.
        m_OnCompleteCallback = callback;
    }

    private void Update()
    {
        //Determine if particles in the particle system are still alive
        if( m_bIsPlaying && !m_ParticleSystem.IsAlive( true ) )
        {
            m_bIsPlaying = false;
            m_bIsPaused = false;

            // End
            OnComplete( );
        }
    }

    public void Play()
    {
        m_bIsPlaying = true;
        m_bIsPaused = false;

		// Stopping first makes Play restart the effect from the beginning even if it is already
		// running.
		m_ParticleSystem.Stop( true );
        m_ParticleSystem.Play( true );
    }

    public void Stop()
    {
        m_bIsPaused = m_bIsPlaying = false;
        m_ParticleSystem.Stop( true );
    }

    public void Pause()
    {
        // Pause does nothing unless the effect is playing and not yet paused, so Resume acts only
        // after a real Pause.
        if( m_bIsPlaying && !m_bIsPaused )
        {
            m_bIsPaused = true;
            m_ParticleSystem.Pause( true );
        }
    }

    public void Resume()
    {
        if( m_bIsPaused && m_bIsPlaying )
        {
            m_bIsPaused = false;
            m_ParticleSystem.Play( true );
        }
    }

    public void OnComplete( )
    {
        // Clearing the flags before the callback means a callback that calls Play starts a fresh
        // cycle cleanly.
        m_bIsPlaying = m_bIsPaused = false;
        if( m_OnCompleteCallback != null )
        {
            m_OnCompleteCallback( this );
        }
    }
}
