/*
 * Read-only asset whose inspector-set block appearance percentages and difficulty scaling values
 * are exposed through getter-only properties.
 */
using UnityEngine;
using System;

[Serializable]
public class BlockAppearanceStats : ScriptableObject
{
    [SerializeField]
    private bool m_AdjustOverTime;
    [SerializeField]
    private float m_DifficultyIncreaseFactor;
    [SerializeField]
    private float m_DifficultyIncreaseFrequency;
    [SerializeField]
    [Range(0f, 100f)]
    private float[] m_PercentageList;
    /// <summary>
    /// New assets start at 100, and the inspector slider keeps the value between 0 and 100.
    /// </summary>
    [Range(0f, 100f)]
    [SerializeField]
    private float m_DefaultPercentage = 100f;

    public bool AdjustOverTime { get { return m_AdjustOverTime; } }

    public float DifficultyIncreaseFactor { get { return m_DifficultyIncreaseFactor; } }

    public float DifficultyIncreaseFrequency { get { return m_DifficultyIncreaseFrequency; } }

    public float DefaultPercentage { get { return m_DefaultPercentage; } }

    /// <summary>
    /// Returns the serialized array itself, so callers that change its elements change the asset's
    /// data.
    /// </summary>
    public float[] PercentageList { get { return m_PercentageList; } }
}
