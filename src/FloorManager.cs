/*
 * Keeps an endless floor under a scrolling camera and spawns ground and mid-air blocks ahead of
 * it. Start builds a fixed ring of floor tiles and picks the tile nearest the camera as the
 * current one. Update then calls BalanceFloorTiles every frame, which recycles tiles from one end
 * of the list to the other as that current tile changes. The camera owner calls
 * OnCameraPositionChanged, which asks PCGManager for a new block whenever the view's right edge
 * reaches the right edge of the last placed block. When a PCGDisabled event arrives, blocks and
 * collectables are swept off until none remain, and then PCGCleared is sent once.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorManager : MonoBehaviour
{
	[SerializeField]
	private PCGManager m_PCGManager;
	[SerializeField]
	private PoolManager	m_PoolManager;
	[SerializeField]
	private ContainmentController m_ContainmentFacility;
	[SerializeField]
	private GameObject m_SpecialFloorTilePrefab;
	[SerializeField]
	private GameObject m_StandardFloorTilePrefab;

	/// <summary>
	/// Size of the tile ring; the loops in Start and SetRunning and the counts in BalanceFloorTiles
	/// all assume the list holds exactly this many tiles.
	/// </summary>
	private int NUM_FLOOR_TILES = 16;

	private List<FloorTile> m_FloorTileList;
	private List<BlockBase> m_BlockList;
	private List<BlockBase> m_RemovableBlockList;
	private GameObject m_RootFloorGO;
	/// <summary>
	/// Taken from the first tile's BoxCollider2D, so every tile is laid out and recycled as if it
	/// had that same width.
	/// </summary>
	private float m_SpriteWidth;
	private float m_SpriteWidthOverTwo;
	private bool m_bIsRunning;
	private bool m_bIsObstaclesEnabled = true;
	// Cache
	private float m_fBlockPlacementMarker;
	/// <summary>
	/// World x that the view's right edge must reach before AddBlock runs again; the mid-air field
	/// below plays the same role for AddMidAirBlock.
	/// </summary>
	private float m_fPreviousBlockRightEdge;
	private float m_fPreviousMidAirBlockRightEdge;
	private float m_fBlockPositionY;
	private float m_fMidAirBlockPositionY;
	private float m_fBlockPositionZ;
	private BlockBase m_PreviousBlock;
	private BlockBase m_PreviousMidAirBlock;
	/// <summary>
	/// Set while a PCG clear is pending; RemoveBlock and Update then keep checking for an empty
	/// block list and clear the flag when they send PCGCleared.
	/// </summary>
	private bool m_bNotifyOnPCGClear;
	/// <summary>
	/// Tile nearest the camera centre; BalanceFloorTiles uses it as the pivot and reads it every
	/// frame, so it must be set by the end of Start.
	/// </summary>
	private FloorTile m_CurrentFloorTile;
	private Transform m_CurrentFloorTileTransform;

	public ContainmentController ContainmentFacility
	{
		get {return m_ContainmentFacility;}
	}
	public float BlockPlacementMarker
	{
		set {m_fBlockPlacementMarker = value;}
		get {return m_fBlockPlacementMarker;}
	}
	public float PreviousBlockRightEdge
	{
		get {return m_fPreviousBlockRightEdge;}
	}

    //////////////////////////////////////////////////////////////

	void Awake()
	{
		EventManager.OnGameEvent	+=	new EventManager.EventDelegate(OnGameEvent);
	}

	void Start()
	{
		BoxCollider2D boxCollider = null;
		GameObject goFloorTile = null;
		FloorTile floorTile;
		Vector3 vFloorTilePosition;
		float fFloorTilePositionX = 0f;
		float fCameraPositionX = Camera.main.transform.position.x;
		FloorTile beforeCameraFloorTile = null;
		FloorTile afterCameraFloorTile = null;

		m_FloorTileList = new List<FloorTile>();
		m_BlockList = new List<BlockBase>();
		m_RemovableBlockList = new List<BlockBase>();

		m_RootFloorGO = new GameObject();
		m_RootFloorGO.transform.position = Vector3.zero;
		m_RootFloorGO.name = "RootFloorGO";

		// Gives an index in the range 0 to 15, so one tile in the ring is built from the special
		// prefab.
		int nSpecialFloorTileIndex = (int)(Random.value * NUM_FLOOR_TILES);
		for (int i = 0; i < NUM_FLOOR_TILES; i++)
		{
			if (i == nSpecialFloorTileIndex)
			{
				goFloorTile = (GameObject)GameObject.Instantiate(m_SpecialFloorTilePrefab);
			}
			else
			{
				goFloorTile = (GameObject)GameObject.Instantiate(m_StandardFloorTilePrefab);
			}
			goFloorTile.name = "Tile_" + i.ToString("00");
			floorTile = goFloorTile.AddComponent<FloorTile>();

			vFloorTilePosition = goFloorTile.transform.position;
			// The width is measured once, from the first tile. The row then starts at minus half
			// the ring's width. For example, a width of 2 gives a start of -2 * 8 = -16, and the
			// tiles sit at -16, -14, up to 14.
			if (boxCollider == null)
			{
				boxCollider = goFloorTile.GetComponent<BoxCollider2D>();
				m_SpriteWidth = boxCollider.bounds.size.x;
				m_SpriteWidthOverTwo = m_SpriteWidth * 0.5f;
				fFloorTilePositionX	= -(m_SpriteWidth * (NUM_FLOOR_TILES/2));
			}
			goFloorTile.transform.parent = m_RootFloorGO.transform;
			vFloorTilePosition.x = fFloorTilePositionX;
			goFloorTile.transform.position = vFloorTilePosition;
			fFloorTilePositionX += m_SpriteWidth;
			m_FloorTileList.Add(floorTile);

			// Remembers the last tile left of the camera. At the first tile at or past it, the
			// nearer of the pair becomes current, and a tie goes to the left one. Clearing
			// beforeCameraFloorTile means only that first crossing is used. The current tile is
			// therefore set only when the camera x lies between two tile positions.
			if (vFloorTilePosition.x < fCameraPositionX)
			{
				beforeCameraFloorTile = floorTile;
			}
			else if (beforeCameraFloorTile != null)
			{
				afterCameraFloorTile = floorTile;
				if (fCameraPositionX - beforeCameraFloorTile.transform.position.x > (afterCameraFloorTile.transform.position.x - fCameraPositionX))
				{
					m_CurrentFloorTile = afterCameraFloorTile;
				}
				else
				{
					m_CurrentFloorTile = beforeCameraFloorTile;
				}
				beforeCameraFloorTile = null;
			}
		}

		// Balance the floor tiles
		BalanceFloorTiles();

		// Cache the block position offset and initial block position
		//  - Block position is beyond the camera view extents plus gap
		//  - This is so the player won't see the blocks being pushed into the highway
		m_fPreviousBlockRightEdge = GetInitialBlockPositionX();
		// Both spawn chains start at the view's right edge, so the first OnCameraPositionChanged
		// call places a block at once.
		m_fPreviousMidAirBlockRightEdge = GetInitialBlockPositionX();
	}
	
	void OnDestroy()
	{
        EventManager.OnGameEvent	-=	new EventManager.EventDelegate(OnGameEvent);
	}

	/// <summary>
	/// orthographicSize is half the view height, and multiplying by the aspect ratio gives half the
	/// width. Adding the camera x gives the view's right edge. For example, size 5 at 1920x1080
	/// gives 8.89, and with the camera at 10 the result is 18.89.
	/// </summary>
	private float GetInitialBlockPositionX()
	{
		float fInitialBlockPosX = Camera.main.orthographicSize * ((float)Screen.width / Screen.height);
		fInitialBlockPosX += Camera.main.transform.position.x;
		return fInitialBlockPosX;
	}

	public void OnCameraPositionChanged(float fCameraPositionX)
	{
		// Mid-air is checked first. While no mid-air block exists yet, AddMidAirBlock reads
		// m_fPreviousBlockRightEdge before AddBlock below can change it in this same call.
		float fRightEdgePosX = fCameraPositionX + Camera.main.orthographicSize * ((float)Screen.width / Screen.height);
		if (fRightEdgePosX >= m_fPreviousMidAirBlockRightEdge)
		{
			AddMidAirBlock();
		}
		if (fRightEdgePosX >= m_fPreviousBlockRightEdge)
		{
			AddBlock();
		}
	}

	public void OnFloorTileBecameVisible(FloorTile floorTile, bool bVisible)
	{
		if (bVisible)
			return;
		if (floorTile == null)
		{
			Debug.LogException(new System.Exception("Floor tile is null!!"));
			return;
		}
		if (MonoSingleton<GameManager>.Instance == null)
			return;

		if (Camera.main == null)
			return;

		// Only a tile that went invisible behind the direction of travel counts. The tile actually
		// moved is the first or last list entry, not the one that reported, so the ring is always
		// recycled from its end.
		if (MonoSingleton<GameManager>.Instance.IsTrackingForward())
		{
			if (floorTile.Transform.position.x > Camera.main.transform.position.x)
			{
				return;
			}
			// Debug checking, we have to remove also the first floor tile
			floorTile = m_FloorTileList[0];
		}
		else
		{
			if (floorTile.Transform.position.x < Camera.main.transform.position.x)
			{
				return;
			}
			// Debug checking, we have to remove also the last floor tile
			floorTile = m_FloorTileList[m_FloorTileList.Count-1];
		}

		RemoveFloorTile(floorTile,MonoSingleton<GameManager>.Instance.IsTrackingBackward());
	}

	/// <summary>
	/// Moves the given tile one width past the current first or last tile. It removes a list entry
	/// by index, not by reference: with bInsertAtFront the tile must be the last entry, and
	/// otherwise the first. For example, if the first tile is at -16 with width 2, the tile goes to
	/// -18.
	/// </summary>
	private void RemoveFloorTile(FloorTile floorTile, bool bInsertAtFront = false)
	{
		Vector3 vFloorTilePosition = floorTile.Transform.localPosition;

		if (bInsertAtFront)
		{
			vFloorTilePosition.x = m_FloorTileList[0].Transform.localPosition.x - m_SpriteWidth;
			m_FloorTileList.RemoveAt(m_FloorTileList.Count-1);
			m_FloorTileList.Insert(0,floorTile);
		}
		else
		{
			vFloorTilePosition.x = m_FloorTileList[m_FloorTileList.Count-1].Transform.localPosition.x + m_SpriteWidth;
			m_FloorTileList.RemoveAt(0);
			m_FloorTileList.Add(floorTile);
		}
		floorTile.Transform.localPosition = vFloorTilePosition;
	}

	public void EnableObstacles()
	{
		m_bIsObstaclesEnabled = true;
		DisableObjects(false);
    }

    public void DisableObstacles()
    {
		m_bIsObstaclesEnabled = false;
		DisableObjects(true);
    }

	/// <summary>
	/// bEnable is passed straight to SetAsZombie, so EnableObstacles passes false and
	/// DisableObstacles passes true. Obstacles on the DestroyedObject layer are left as they are.
	/// </summary>
	private void DisableObjects(bool bEnable)
	{
		for (int i = 0; i < m_PoolManager.ActiveObstacles.Count; i++)
		{
            var layerMask = m_PoolManager.ActiveObstacles[i].gameObject.layer;
            if (LayerMask.LayerToName(layerMask).Equals("DestroyedObject"))
            {
                // Skip
                continue;
            }
			m_PoolManager.ActiveObstacles[i].SetAsZombie(bEnable);
		}
	}

	public void SetRunning(bool bIsRunning)
	{
		// Callbacks are changed only when the state flips, so repeated calls with the same value
		// do nothing except store it.
		if (bIsRunning != m_bIsRunning)
		{
			if (bIsRunning)
			{
				for (int i = 0; i < NUM_FLOOR_TILES; i++)
				{
					m_FloorTileList[i].SetOnBecameVisibleCallback(OnFloorTileBecameVisible);
				}
			}
			else
			{
				for (int i = 0; i < NUM_FLOOR_TILES; i++)
				{
					m_FloorTileList[i].SetOnBecameVisibleCallback(null);
				}
			}
		}
		m_bIsRunning = bIsRunning;
	}

	public void OnBlockBecameVisible(BlockBase block, bool bVisible)
	{
		if (block == null)
			return;

		if (MonoSingleton<GameManager>.Instance == null)
			return;

		if (Camera.main == null)
			return;

		// A block that leaves view is returned to the pool at once, through RemoveBlock.
		block.IsRemovable = !bVisible;
		if (!bVisible)
		{
			RemoveBlock(block);
		}
	}

	private void AddBlock()
	{
		BlockBase block = null;

		Vector3 vBlockPosition = new Vector3(0f,m_fBlockPositionY,m_fBlockPositionZ);
		float fBlockPositionX = GetInitialBlockPositionX();

		// The new block continues from the previous block's right edge when that edge is beyond
		// the view edge, and otherwise starts at the view edge; the gap is then added. For
		// example, a view edge of 18.89, a previous edge of 20 and a gap of 3 give x = 23.
		if (m_PreviousBlock != null && m_fPreviousBlockRightEdge > fBlockPositionX)
		{
			fBlockPositionX = m_fPreviousBlockRightEdge;
		}
		fBlockPositionX += MonoSingleton<GameManager>.Instance.GapBetweenBlocks;
		vBlockPosition.x = fBlockPositionX;
		// A false return changes nothing, so the next camera update tries again. A true return
		// with no block counts as an empty slot: the edge still moves on by one gap and a
		// collectable is placed 1 unit above the slot.
		if (m_PCGManager.PlaceBlockAtPosition(vBlockPosition, ref block) == true)
		{
			if (block != null)
			{
				m_BlockList.Add(block);
				m_PreviousBlock = block;
				m_fPreviousBlockRightEdge = block.GetRightHandEdgePositionX();
			}
			else
			{
				m_fPreviousBlockRightEdge += MonoSingleton<GameManager>.Instance.GapBetweenBlocks;
				m_PCGManager.PlaceCollectableAtPosition(vBlockPosition + new Vector3(0f, 1f, 0f));
			}
		}
	}

	private void AddMidAirBlock()
	{
		BlockBase block = null;
		
		Vector3 vBlockPosition = new Vector3(0f,m_fMidAirBlockPositionY,m_fBlockPositionZ);
		float fBlockPositionX = GetInitialBlockPositionX();

		// Until the first mid-air block exists, the mid-air chain starts after the ground blocks.
		// After that it follows only its own previous right edge.
		if (m_PreviousMidAirBlock == null)
		{
			if (m_PreviousBlock != null && m_fPreviousBlockRightEdge > fBlockPositionX)
			{
				fBlockPositionX = m_fPreviousBlockRightEdge;
			}
		}
		else if (m_fPreviousMidAirBlockRightEdge > fBlockPositionX)
		{
			fBlockPositionX = m_fPreviousMidAirBlockRightEdge;
		}
		fBlockPositionX += MonoSingleton<GameManager>.Instance.GapBetweenMidAirBlocks;
		
		vBlockPosition.x = fBlockPositionX;
		if (m_PCGManager.PlaceMidAirBlockAtPosition(vBlockPosition, ref block) == true)
		{
			if (block != null)
			{
				m_BlockList.Add(block);
				m_PreviousMidAirBlock = block;
				m_fPreviousMidAirBlockRightEdge = block.GetRightHandEdgePositionX();
			}
			else
			{
				// An empty mid-air slot moves the chain on by the mid-air gap, and no collectable
				// is placed.
				m_fPreviousMidAirBlockRightEdge += MonoSingleton<GameManager>.Instance.GapBetweenMidAirBlocks;
			}
		}
	}

	public void BeginStartSequence(bool bIsReset, GameObject trumperGO)
	{
		MonoSingleton<GameManager>.Instance.CameraTarget.AutoPanToContainmentFacility();

		// Resets both spawn chains to the current view edge, so blocks start straight ahead of the
		// view again.
		m_fPreviousBlockRightEdge = GetInitialBlockPositionX();
		m_fPreviousMidAirBlockRightEdge = GetInitialBlockPositionX();

		// The facility goes two tiles left of the current tile, so the current tile must be at
		// list index 2 or more. Its own z is kept.
		int nPlacementIndex = (m_CurrentFloorTile == null ? 3 : m_FloorTileList.IndexOf(m_CurrentFloorTile) - 2);
		Vector3 vPosition = m_FloorTileList[nPlacementIndex].gameObject.transform.position;
		vPosition.z = m_ContainmentFacility.transform.localPosition.z;
		m_ContainmentFacility.transform.localPosition = vPosition;
		m_ContainmentFacility.transform.gameObject.SetActive(true);
		// The object is shifted by the facility's final x. For example, a facility placed at x =
		// -4 moves it 4 units left of where it was.
		trumperGO.transform.localPosition += (Vector3.right * m_ContainmentFacility.transform.localPosition.x);
	}

	public void RemoveOffScreenBlocks()
	{
		BlockBase block = null;

		// Off-screen blocks are gathered into the shared scratch list and removed from m_BlockList
		// only after the loop, so the list is not changed while it is being walked. The scratch
		// list is cleared at both ends because RemoveAllOffScreenCollectables uses it too.
		m_RemovableBlockList.Clear();
		for (int i = 0; i < m_BlockList.Count; i++)
		{
			block = m_BlockList[i];
			if (block.IsOffScreen() == true)
			{
				block.gameObject.transform.parent = null;
				block.SpriteRenderer.enabled = false;
				block.gameObject.SetActive(false);
				block.ReturnToPool();
				m_RemovableBlockList.Add(block);
			}
		}
		for (int i = 0; i < m_RemovableBlockList.Count; i++)
		{
			m_BlockList.Remove(m_RemovableBlockList[i]);
        }
		m_RemovableBlockList.Clear();
	}

	public void RemoveAllBlocks()
	{
		BlockBase block = null;

		for (int i = 0; i < m_BlockList.Count; i++)
		{
			block = m_BlockList[i];
			block.gameObject.transform.parent = null;
			block.SpriteRenderer.enabled = false;
			block.gameObject.SetActive(false);
			block.ReturnToPool();
		}
		m_BlockList.Clear();
	}

	private void RemoveBlock(BlockBase block)
	{
		m_BlockList.Remove(block);
		block.gameObject.transform.parent = null;
		block.SpriteRenderer.enabled = false;
		block.gameObject.SetActive(false);
		block.ReturnToPool();


		// Cleared pcg
		if (m_bNotifyOnPCGClear && m_BlockList.Count == 0)
		{
			m_bNotifyOnPCGClear = false;
			EventManager.SendGameEvent(EGameEventId.PCGCleared);
		}
	}

	public void RemoveAllOffScreenCollectables()
	{
		BlockBase block = null;

		m_RemovableBlockList.Clear();
		// Off-screen collectables are gathered first and returned to the pool in a second loop, so
		// the walk over ActiveCollectables is kept apart from the returns.
		for (int i = 0; i < m_PoolManager.ActiveCollectables.Count; i++)
		{
			block = m_PoolManager.ActiveCollectables[i];
			if (block.IsOffScreen() == true)
			{
				m_RemovableBlockList.Add(block);
			}
		}
		
		for (int i = 0; i < m_RemovableBlockList.Count; i++)
		{
			block = m_RemovableBlockList[i];
			block.gameObject.transform.parent = null;
			block.SpriteRenderer.enabled = false;
			block.gameObject.SetActive(false);
			block.ReturnToPool();
		}
		m_RemovableBlockList.Clear();
    }

    public void RemoveAllCollectables()
    {
        m_PoolManager.ReturnAllCollectables();
    }

    public void OnGameOver()
    {
        // With no previous blocks, the next AddBlock and AddMidAirBlock start from the view edge
        // rather than from old block edges.
        m_PreviousBlock = m_PreviousMidAirBlock = null;
    }

	private void OnGameEvent(EGameEventId eGameEventId)
	{
		switch (eGameEventId)
		{
			case EGameEventId.PCGDisabled:
				RemoveOffScreenBlocks();
				RemoveAllOffScreenCollectables();
				// Notify pcg cleared
				if (IsPCGCleared())
				{
					EventManager.SendGameEvent(EGameEventId.PCGCleared);
				}
				else
				{
					m_bNotifyOnPCGClear = true;
				}
				break;
		}
	}

	private bool IsPCGCleared()
	{
		return (m_BlockList.Count == 0);
	}

	void Update()
	{
		BalanceFloorTiles();
		// While a clear is pending, the off-screen sweep runs every frame until the block list
		// empties.
		if (m_bNotifyOnPCGClear)
		{
			RemoveOffScreenBlocks();
			RemoveAllOffScreenCollectables();
			// Notify pcg cleared
			if (IsPCGCleared())
			{
				m_bNotifyOnPCGClear = false;
				EventManager.SendGameEvent(EGameEventId.PCGCleared);
			}
		}
	}

	private void BalanceFloorTiles()
	{
		FloorTile floorTile = null;
		// The viewport centre (0.5, 0.5) gives the camera centre in world space. The current tile
		// must have neighbours on both sides in the list for the index arithmetic below.
		Vector3 vPosition = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
		int nCurrentFloorTileIndex = m_FloorTileList.IndexOf(m_CurrentFloorTile);
		Vector3 vPos = m_CurrentFloorTile.transform.position;
		FloorTile oldCurFloorTile = m_CurrentFloorTile;
		bool insertAtFront = false;

		// The current tile moves to its neighbour on the camera's side only when that neighbour is
		// nearer. For example, with width 2, a tile at 0 and the centre at 1.2, the distances are
		// 1.2 against 0.8, so the tile at 2 becomes current.
		if (vPos.x < vPosition.x)
		{
			floorTile = m_FloorTileList[nCurrentFloorTileIndex+1];
			if (vPosition.x - vPos.x > floorTile.transform.position.x - vPosition.x)
			{
				m_CurrentFloorTile = floorTile;
				nCurrentFloorTileIndex++;
				insertAtFront = true;
			}
		}
		else
		{
			floorTile = m_FloorTileList[nCurrentFloorTileIndex-1];
			if (vPos.x - vPosition.x > vPosition.x - floorTile.transform.position.x)
			{
				m_CurrentFloorTile = floorTile;
				nCurrentFloorTileIndex--;
				insertAtFront = false;
			}
		}

		if (m_CurrentFloorTile == oldCurFloorTile)
			return;

		// Balanced both side
		int nTotalRight = nCurrentFloorTileIndex;
		// These count the tiles before and after the current one in the list. If the current tile
		// moved right, the difference in tiles is taken from the front and appended after the last
		// tile; otherwise tiles go from the back to the front. For example, when index 8 moves to
		// 9, the counts are 9 and 6, so 3 tiles move. A negative count moves none.
		int nTotalAfter = (NUM_FLOOR_TILES)-(nCurrentFloorTileIndex+1);
		FloorTile floorTileToMove = null;
		int count = 0;
		if (nTotalRight == nTotalAfter)
			return;
		if (insertAtFront)
		{
			count	= nTotalRight - nTotalAfter;
		}
		else
		{
			count = nTotalAfter - nTotalRight;
		}
		for (int i = 0; i < count; i++)
		{
			if (insertAtFront)
				floorTileToMove = m_FloorTileList[0];
			else
				floorTileToMove = m_FloorTileList[m_FloorTileList.Count-1];
			RemoveFloorTile(floorTileToMove, !insertAtFront);
		}
	}

	private bool IsCurrentTile(FloorTile floorTile)
	{
		Vector3 vTilePosition = floorTile.transform.position;
		// The check is true only when the camera x lies strictly inside the tile's half-width
		// around its centre. For example, with width 2 and a tile at 4, the camera must be between
		// 3 and 5.
		if (vTilePosition.x - m_SpriteWidthOverTwo < Camera.main.transform.position.x)
		{
			if (vTilePosition.x + m_SpriteWidthOverTwo > Camera.main.transform.position.x)
			{
				return true;
			}
		}
		return false;
	}

}
