/*
 * Floor segment component that caches its transform and holds the ground and mid-air block slots
 * for one tile. FloorManager positions and recycles it.
 */
using UnityEngine;

public class FloorTile : MonoBehaviour
{
	public delegate void OnBecameVisibleCallback(FloorTile floorTile, bool bVisible);

	/// <summary>
	/// Cached in Awake, so the Transform property returns null if it is read before Awake runs.
	/// </summary>
	private Transform		m_Transform;
	private BlockBase		m_GroundBlock;
	private BlockBase		m_MidAirBlock;
	private bool			m_bIsVisible;
	private OnBecameVisibleCallback m_OnBecameVisibleCallback;

	public Transform Transform
	{
		get {return m_Transform;}
	}
	public BlockBase GroundBlock
	{
		set {m_GroundBlock = value;}
		get {return m_GroundBlock;}
	}
	public BlockBase MidAirBlock
	{
		set {m_MidAirBlock = value;}
		get {return m_MidAirBlock;}
	}

	void Awake()
	{
		m_Transform = gameObject.transform;
	}

	public void SetOnBecameVisibleCallback(OnBecameVisibleCallback callback)
	{
	}

	void Update()
	{
		
	}

	private bool IsOffScreen()
	{
		// Off screen means more than two viewport widths left of the view, or more than two past
		// its right edge.
		Vector3 vFloorTilePosition = transform.localPosition;
		Vector3 vFloorTileViewportPoint = Camera.main.WorldToViewportPoint(vFloorTilePosition);
		if (vFloorTileViewportPoint.x < -2f || vFloorTileViewportPoint.x > 3f)
		{
			return true;
		}
		return false;
	}
}
