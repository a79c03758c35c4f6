using System;
using UnityEngine;

/// <summary>
/// Block stats.
/// </summary>
[Serializable]
public class BlockStats : MonoBehaviour
{
    // ######## From Serialization - do not ignore us.

    // Sprite to use for this block type.
    [SerializeField]
    private Sprite m_Sprite;

    // Collider2D.
    [SerializeField]
    private Collider2D m_Collider;

    // Sorting layer string.
    [SerializeField]
    private string m_SortingLevel;

    // Object layer.
    [SerializeField]
    private string m_ObjectLayer;

    #region Getters/Setters

    /// <summary>
    /// Gets or sets the sprite.
    /// </summary>
    /// <value>The sprite.</value>
    public Sprite Sprite
    {
        get { return m_Sprite; }
        set { m_Sprite = value; }
    }

    /// <summary>
    /// Gets or sets the possible Collider2D.
    /// </summary>
    /// <value>The collider.</value>
    public Collider2D Collider
    {
        get { return m_Collider; }
        set { m_Collider = value; }
    }

    /// <summary>
    /// Gets or sets the sorting level.
    /// </summary>
    /// <value>The sorting level.</value>
    public string SortingLevel
    {
        get { return m_SortingLevel; }
        set { m_SortingLevel = value; }
    }

    /// <summary>
    /// Gets or sets the object layer.
    /// </summary>
    /// <value>The object layer.</value>
    public string ObjectLayer
    {
        get { return m_ObjectLayer; }
        set { m_ObjectLayer = value; }
    }

    #endregion

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// Use copy constructor when we clone objects into their derived types.
    /// </summary>
    /// <param name="original">BlockStats to use as original.</param>
    public virtual void Copy(BlockStats original)
    {
        // Sprite.
        Sprite = original.Sprite;

        // Point to the original collider in the object the stats are from.
        m_Collider = original.Collider;

        // Sorting layer string.
        m_SortingLevel = original.SortingLevel;

        // Object layer.
        m_ObjectLayer = original.ObjectLayer;
    }
}
