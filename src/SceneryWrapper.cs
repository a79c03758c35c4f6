// SKELETON: signatures only, replaced by the real SceneryWrapper (issue 8).
using UnityEngine;
using System.Collections.Generic;

public class SceneryWrapper : MonoBehaviour
{
	[SerializeField]
	protected Sprite[] m_SpriteList;
	[SerializeField]
	protected SceneryWrapperVariables ___Code__Vars;
	protected List<SpriteRenderer> m_ScenerySections;

	public float SpriteScale { get { return 1f; } }

	protected virtual void Awake() { }
	protected virtual void InitialiseSpriteRenderers() { }
	protected virtual void PlaceSprites() { }
	protected virtual void WrapSprites(bool bForward) { }
	protected int GetNumScenerySections() { return 0; }
}
