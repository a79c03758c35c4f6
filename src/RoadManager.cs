/*
 * Scrolls an endless road by recycling sprite pieces. Awake lays the pieces edge to edge, starting
 * one width left of zero. Each frame, once the player reaches the third piece, Wrap moves the
 * leftmost piece to just right of the last one and rotates the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadManager : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer[] m_RoadPieces;
	[SerializeField]
	private GameObject m_Player;
	
	private float m_fPositionY;
	private float m_fSpriteWidth;

	private GameObject m_CurrentRoadPiece = null;

	private List<GameObject> m_RoadPieceList;

	private void Awake()
	{
		m_RoadPieceList = new List<GameObject>( );

		Sprite sprite = m_RoadPieces[0].sprite;

		// Width in world units: a 512-pixel texture at 100 pixels per unit gives 5.12. Every piece
		// is spaced by the first piece's width.
		m_fSpriteWidth = sprite.texture.width / sprite.pixelsPerUnit;

		m_fPositionY = -( sprite.texture.height / ( 2.0f * sprite.pixelsPerUnit ) );

		float fXPos = -m_fSpriteWidth;

		for( int i = 0; i < m_RoadPieces.Length; i++ )
		{
			GameObject obj = m_RoadPieces[i].gameObject;

			obj.transform.localPosition = new Vector3( fXPos, m_fPositionY, obj.transform.localPosition.z );
			m_RoadPieceList.Add( obj );
			fXPos += m_fSpriteWidth;
		}


		// This needs at least three pieces; the third piece's x is the player position that
		// triggers the first wrap.
		m_CurrentRoadPiece = m_RoadPieceList[2];
	}

	
	private void Start()
	{
		
	}

	private void Update()
	{
		if( m_Player.transform.localPosition.x >= m_CurrentRoadPiece.transform.localPosition.x )
		{
			Wrap( );
		}
	}

	private void Wrap( )
	{
		GameObject current = m_RoadPieceList[0];
		Vector3 newPos = current.transform.localPosition;
		

		// Using the last piece's x rather than the moved piece's own x keeps the pieces
		// contiguous.
		newPos.x = m_RoadPieceList[m_RoadPieceList.Count - 1].transform.localPosition.x + m_fSpriteWidth;

		
		current.transform.localPosition = newPos;

		m_RoadPieceList.RemoveAt( 0 );
		m_RoadPieceList.Add( current );

		m_CurrentRoadPiece = m_RoadPieceList[2];
	}
}
