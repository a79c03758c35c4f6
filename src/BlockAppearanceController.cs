using UnityEngine;

public class BlockAppearanceController : MonoBehaviour
{

    // Block Appearance Stats are configured in the game manager.
    [SerializeField]
    private BlockAppearanceStats m_BlockAppearanceStats;

    // Maximum possible size of the gap.
    private int m_nMaximumGapLength;

    // Use this for initialisation
    void Awake()
    {

        // Because there's no generic InitializeFromJSON function, let's see if we've got these bits and pieces.
        if (m_BlockAppearanceStats == null)
        {
            Debug.LogError("No block appearance stats - check inspector!");
            return;
        }

        // Maximum gap length is determined by the length of the block appearance array.
        m_nMaximumGapLength = m_BlockAppearanceStats.PercentageList.Length;
    }

    /// <summary>
    /// Determines whether a new block is to be placed within a gap.
    /// </summary>
    /// <returns><c>true</c> if this block is to be placed, else <c>false</c>.</returns>
    /// <param name="nGapLength">Current maximum gap length.</param>
    public bool PlaceBlock(int nGapLength)
    {

        if (nGapLength >= m_nMaximumGapLength)
        {
            // We've now exceeded the maximum gap length for the table. Use the default percentage.
            return (Random.Range(0.0f, 100.0f) < m_BlockAppearanceStats.DefaultPercentage);
        }

        // Otherwise - there's an option for this gap length in the list, so use it.
        return (Random.Range(0.0f, 100.0f) < m_BlockAppearanceStats.PercentageList[nGapLength]);
    }
}
