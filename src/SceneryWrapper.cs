/*
 * Base of the wrapping background layers: lays a row of sprite sections side by side, enough to
 * cover the main camera's width plus the edge overlap on both sides, and as the camera moves wraps
 * the section that left one side over to the other, so the layer never shows a gap. Section n of
 * the row shows m_SpriteList[n % length]; derived layers add their own children on those calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneryWrapper : MonoBehaviour
{
	#region members
	[SerializeField]
	protected Sprite[] m_SpriteList;

	[SerializeField]
	protected SceneryWrapperVariables ___Code__Vars;

	[SerializeField]
	private float m_fSpriteScale = 1f;

	protected List<SpriteRenderer> m_ScenerySections;

	// Row index of the first section, so each section keeps its place in the sprite sequence
	private int m_nFirstSectionIndex;

	public float SpriteScale { get { return m_fSpriteScale; } }
	#endregion

	#region Unity Callbacks
	//_____________________________________________________
	protected virtual void Awake()
	{
		m_ScenerySections = new List<SpriteRenderer>();
		InitialiseSpriteRenderers();
		PlaceSprites();
	}

	//_____________________________________________________
	private void LateUpdate()
	{
		if (m_ScenerySections.Count == 0)
			return;

		float fCameraX = Camera.main.transform.position.x;
		float fHalfView = GetHalfViewWidth();

		if (GetRightEdge(m_ScenerySections[0]) < fCameraX - fHalfView)
		{
			WrapSprites(true);
		}
		else if (GetLeftEdge(m_ScenerySections[m_ScenerySections.Count - 1]) > fCameraX + fHalfView)
		{
			WrapSprites(false);
		}
	}
	#endregion

	//_____________________________________________________
	// The derived layers make the sections, each with its own children
	protected virtual void InitialiseSpriteRenderers()
	{
	}

	//_____________________________________________________
	protected virtual void PlaceSprites()
	{
		m_nFirstSectionIndex = 0;
		float fLeftEdge = Camera.main.transform.position.x - GetHalfViewWidth();

		for (int i = 0; i < m_ScenerySections.Count; ++i)
		{
			SpriteRenderer section = m_ScenerySections[i];
			SetSectionSprite(section, i);

			float fHalfWidth = GetSectionWidth(section) * 0.5f;
			Vector3 fv3Position = section.transform.position;
			fv3Position.x = fLeftEdge + fHalfWidth;
			section.transform.position = fv3Position;
			fLeftEdge += fHalfWidth * 2f;
		}
	}

	//_____________________________________________________
	protected virtual void WrapSprites(bool bForward)
	{
		SpriteRenderer section;
		Vector3 fv3Position;

		if (bForward)
		{
			SpriteRenderer last = m_ScenerySections[m_ScenerySections.Count - 1];
			section = m_ScenerySections[0];
			m_ScenerySections.RemoveAt(0);
			m_ScenerySections.Add(section);

			SetSectionSprite(section, m_nFirstSectionIndex + m_ScenerySections.Count);
			m_nFirstSectionIndex++;

			fv3Position = section.transform.position;
			fv3Position.x = GetRightEdge(last) + GetSectionWidth(section) * 0.5f;
		}
		else
		{
			SpriteRenderer first = m_ScenerySections[0];
			section = m_ScenerySections[m_ScenerySections.Count - 1];
			m_ScenerySections.RemoveAt(m_ScenerySections.Count - 1);
			m_ScenerySections.Insert(0, section);

			m_nFirstSectionIndex--;
			SetSectionSprite(section, m_nFirstSectionIndex);

			fv3Position = section.transform.position;
			fv3Position.x = GetLeftEdge(first) - GetSectionWidth(section) * 0.5f;
		}

		section.transform.position = fv3Position;
	}

	//_____________________________________________________
	protected int GetNumScenerySections()
	{
		float fNarrowest = float.MaxValue;
		for (int i = 0; i < m_SpriteList.Length; ++i)
		{
			fNarrowest = Mathf.Min(fNarrowest, m_SpriteList[i].bounds.size.x * m_fSpriteScale);
		}

		if (m_SpriteList.Length == 0 || fNarrowest <= 0f)
			return 0;

		// One more than the view needs, so a section can leave one side before the other is reached
		return Mathf.CeilToInt(GetHalfViewWidth() * 2f / fNarrowest) + 1;
	}

	//_____________________________________________________
	private void SetSectionSprite(SpriteRenderer section, int nRowIndex)
	{
		int nLength = m_SpriteList.Length;
		section.sprite = m_SpriteList[((nRowIndex % nLength) + nLength) % nLength];
		section.sortingOrder = ___Code__Vars.SortingLevelOverride;
		section.transform.localScale = Vector3.one * m_fSpriteScale;
	}

	//_____________________________________________________
	private float GetHalfViewWidth()
	{
		Camera camera = Camera.main;
		return camera.orthographicSize * camera.aspect + ___Code__Vars.CameraEdgeOverlap;
	}

	//_____________________________________________________
	private float GetSectionWidth(SpriteRenderer section)
	{
		return section.sprite.bounds.size.x * m_fSpriteScale;
	}

	private float GetLeftEdge(SpriteRenderer section)
	{
		return section.transform.position.x - GetSectionWidth(section) * 0.5f;
	}

	private float GetRightEdge(SpriteRenderer section)
	{
		return section.transform.position.x + GetSectionWidth(section) * 0.5f;
	}
}
