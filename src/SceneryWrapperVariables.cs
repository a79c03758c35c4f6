using UnityEngine;

[System.Serializable]
public class SceneryWrapperVariables
{
    // So we can have the same layer twice and hide the join
    [SerializeField]
    private float m_fCameraEdgeOverlap = 0.0f;
    
    [SerializeField]
    private string sortingLayer;

    [SerializeField]
    private int sortingLevelOverride = 0;

    public float CameraEdgeOverlap
    {
        get { return m_fCameraEdgeOverlap; }
    }

    public string SortingLayer
    {
        get { return sortingLayer; }
    }
    public int SortingLevelOverride
    {
        get { return sortingLevelOverride; }
    }
}
