using UnityEngine;
using System.Collections.Generic;

// This has been custom built for the Trumper Game Lights layer
// The floor tile placement must match the ordering of the lightcone placement
[RequireComponent(typeof(SpriteRenderer))]
public class LightsWrapper : SceneryWrapper
{
    [SerializeField]
    private Sprite[] m_LightList;

    private List<SpriteRenderer> m_LightSections;

    [SerializeField]
    private List<Vector3> m_LightOffset;

    [SerializeField]
    private string m_LightLayer;

    protected override void Awake()
    {
        m_LightSections = new List<SpriteRenderer>();

        base.Awake();
    }

    protected override void InitialiseSpriteRenderers()
    {
        int nNumSections = GetNumScenerySections();

        for (int i = 0; i < nNumSections; ++i)
        {
            // create as a child of this object, with a unique name
            GameObject scenerySection = new GameObject();
            scenerySection.name = "ScenerySection_" + (i + 1).ToString("00");

            scenerySection.transform.parent = gameObject.transform;
            scenerySection.transform.position = Vector3.zero;

            // add sprite renderer
            SpriteRenderer SRenderer = scenerySection.AddComponent<SpriteRenderer>();
            SRenderer.sortingLayerName = ___Code__Vars.SortingLayer;

            // create as a child of the scenery section, with a unique name
            GameObject sceneryLight = new GameObject();
            sceneryLight.name = "LightCone_" + (i + 1).ToString("00");

            sceneryLight.transform.parent = scenerySection.transform;
            sceneryLight.transform.position = Vector3.zero;

            // add sprite renderer
            SpriteRenderer LightRenderer = sceneryLight.AddComponent<SpriteRenderer>();
            LightRenderer.sortingLayerName = m_LightLayer;

            m_ScenerySections.Add(SRenderer);
        }
    }

    protected override void PlaceSprites()
    {
        base.PlaceSprites();

        for (int i = 0; i < m_ScenerySections.Count; ++i)
        {
            UpdateLightCone(m_ScenerySections[i]);
        }
    }

    protected void UpdateLightCone(SpriteRenderer sr)
    {
        SpriteRenderer lr = sr.transform.GetChild(0).GetComponent<SpriteRenderer>();

        // find floor tile sprite in array
        int nIndex = -1;
        for (int i = 0; i < m_SpriteList.Length; ++i)
        {
            if (m_SpriteList[i] == sr.sprite)
            {
                nIndex = i;
                break;
            }
        }

        if (nIndex == -1)
        {
            Debug.LogError("Something went wrong with lightcones");
            return;
        }

        // place appropriate lightcone
        lr.sprite = m_LightList[nIndex];
        lr.transform.localPosition = m_LightOffset[nIndex];
    }

    protected override void WrapSprites(bool bForward)
    {
		base.WrapSprites(bForward);

		if (bForward)
		{
			UpdateLightCone(m_ScenerySections[m_ScenerySections.Count - 1]);
		}
		else 
        {
			UpdateLightCone(m_ScenerySections[0]);
		}
    }
}
