using UnityEngine;

// This has been custom built for the Trumper Game Roof Scenery layer
// The floor tile placement must match the ordering of the chimney placement
public class RoofSceneryWrapper : SceneryWrapper
{
    [SerializeField]
    private Sprite[] m_ChimneyList;

    [SerializeField]
    private Vector3 m_ChimneyAttachPoint = Vector3.zero;

    [SerializeField]
    private string m_ChimneyLayer;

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
            GameObject sceneryChimney = new GameObject();
            sceneryChimney.name = "Chimney_" + (i + 1).ToString("00");

            sceneryChimney.transform.parent = scenerySection.transform;
            sceneryChimney.transform.position = Vector3.zero;

            // add sprite renderer
            SpriteRenderer ChimneyRenderer = sceneryChimney.AddComponent<SpriteRenderer>();
            ChimneyRenderer.sortingLayerName = m_ChimneyLayer;

            m_ScenerySections.Add(SRenderer);
        }
    }

    protected override void PlaceSprites()
    {
        base.PlaceSprites();

        for (int i = 0; i < m_ScenerySections.Count; ++i)
        {
            UpdateChimney(m_ScenerySections[i]);
        }
    }

    protected void UpdateChimney(SpriteRenderer sr)
    {
        SpriteRenderer cr = sr.transform.GetChild(0).GetComponent<SpriteRenderer>();

        // find floor tile sprite in array
        int nIndex = -1;
        for(int i = 0; i < m_SpriteList.Length; ++i)
        {
            if (m_SpriteList[i] == sr.sprite)
            {
                nIndex = i;
                break;
            }
        }

        if(nIndex == -1)
        {
            Debug.LogError("Something went wrong with chimneys");
            return;
        }

        // place appropriate chimney
        cr.sprite = m_ChimneyList[nIndex];
        cr.transform.localPosition = m_ChimneyAttachPoint;
    }

    protected override void WrapSprites(bool bForward)
    {
		base.WrapSprites(bForward);

		if (bForward)
		{
			UpdateChimney(m_ScenerySections[m_ScenerySections.Count - 1]);
		}
		else 
        {
			UpdateChimney(m_ScenerySections[0]);
		}
    }
}
