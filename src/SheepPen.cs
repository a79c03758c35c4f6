/*
 * Holds captured sheep: AddSheep parents each one under the pen and hides it. The release methods
 * move sheep back under GameManager's sheep root at a given position. List order decides which
 * sheep becomes playable again when the whole flock is released.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SheepPen : MonoBehaviour
{
	public int NumSheep {get {return m_SheepList.Count;}}

	private List<PlayerController>	m_SheepList;

    void Awake()
    {
		m_SheepList = new List<PlayerController>();
    }

    void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	public void AddSheep(PlayerController player)
	{
		m_SheepList.Add(player);

		// Hide the sheep and stick it to the sheep pen
		player.gameObject.transform.parent = gameObject.transform;
		player.OnCaptured();
    }

	/// <summary>
	/// Every sheep is placed at the same point, and the first in the list also regains physics and
	/// collisions. The list is emptied afterwards.
	/// </summary>
	public void ReleaseFlock(Vector3 fv3Position)
    {
        for (int i=0; i<m_SheepList.Count; i++)
        {
			PlayerController sheep = m_SheepList[i];
			ReleaseNPC(sheep, fv3Position);
			
			if (i == 0)
			{
				ReleasePlayer(sheep);
			}
		}

		m_SheepList.Clear();
    }

	public PlayerController ReleaseNPC(int nSheepIndex, Vector3 fv3Position)
	{
		// An index at or above the count returns null and leaves the list unchanged.
		if (nSheepIndex >= m_SheepList.Count)
		{
			return null;
		}

		PlayerController player = m_SheepList[nSheepIndex];
		ReleaseNPC(player, fv3Position);
		m_SheepList.RemoveAt(nSheepIndex);
		
		return player;
	}

	private void ReleaseNPC(PlayerController npc, Vector3 fv3Position) 
    {
		Transform sheepTransform = npc.gameObject.transform;
		// Keeps the sheep's own depth, so only x and y come from the given point.
		fv3Position.z = sheepTransform.localPosition.z;
        sheepTransform.parent = MonoSingleton<GameManager>.Instance.SheepRootTransform;
		sheepTransform.localPosition = fv3Position;
		sheepTransform.localRotation = Quaternion.Euler(Vector3.zero);
        npc.OnReleased();
	}

	private void ReleasePlayer(PlayerController player)
	{
		player.PlayRunAnim();
		player.EnableGroundCollision();
		player.EnableBodyCollision();
        player.GetComponent<Rigidbody2D>().isKinematic = false;
    }

	public PlayerController GetSheep(int nSheepIndex)
	{
		if (nSheepIndex >= m_SheepList.Count)
		{
			Debug.LogError("Invalid sheep index - check setup!");
			return null;
		}

		return m_SheepList[nSheepIndex];
    }
}
