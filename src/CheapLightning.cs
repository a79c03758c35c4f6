/*
 * Draws a jagged, flickering line by re-randomising a LineRenderer's vertices on a repeating
 * timer. Start sets the vertex count and schedules ChangePoints every m_Frequency seconds. Each
 * point is spaced evenly along x and given a random y within half the height; SetSize updates that
 * half-height along with the length.
 */
using UnityEngine;

public class CheapLightning : MonoBehaviour 
{
	public int m_NumPoints = 5;
	public float m_Frequency = 0.05f;
	public Vector2  m_Size;
	private Vector2	m_Extents;

	public ParticleSystem m_ParticleSystem;

	private LineRenderer m_LineRenderer;

	// Use this for initialization
	void Start() 
	{
		m_LineRenderer = GetComponent<LineRenderer>( );
		m_LineRenderer.SetVertexCount( m_NumPoints );

		// Set the sorting layers

		m_LineRenderer.GetComponent<Renderer>( ).sortingLayerName = "Trumper";
		m_ParticleSystem.GetComponent<Renderer>( ).sortingLayerName = "Trumper";
		
		// The first call runs at once, so the line is shaped from the first frame rather than
		// after one interval.
		InvokeRepeating( "ChangePoints", 0, m_Frequency );
	}

	public void SetSize( float length )
	{
		m_Size = new Vector2( length, m_Size.y );
		// m_Extents is set only here, so until SetSize is called every point's y is 0.
		m_Extents = m_Size / 2.0f;
	}

	private void ChangePoints( )
	{
		for( int i = 0; i < m_NumPoints; ++i )
		{
			// Example: a length of 8 with 5 points gives x = 0, 2, 4, 6, 8. It needs at least two
			// points for the spacing to be finite.
			m_LineRenderer.SetPosition( i, new Vector3( i * ( m_Size.x / ( m_NumPoints - 1 ) ) , Random.Range( -m_Extents.y, m_Extents.y ) ) );
		}
	}
}
