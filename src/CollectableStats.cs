using System;
using UnityEngine;

/// <summary>
/// Collectable stats.
/// </summary>
[Serializable]
public class CollectableStats : BlockStats
{
    // Particle system to run when it popped.
    [SerializeField]
    private GameObject m_ParticlePrefab;

    // How much GreenMatter this type of collectable will give you.
    [SerializeField]
    private float m_GreenMatter = 1.0f;
    private float m_TutorialGreenMatter = 1.0f;

    #region Properties

    /// <summary>
    /// Gets or sets the green matter.
    /// </summary>
    /// <value>The green matter.</value>
    public float GreenMatter
    {
        get { return m_GreenMatter; }
        set { m_GreenMatter = value; }
    }

    /// <summary>
    /// Gets or sets the Tutorial green matter.
    /// </summary>
    /// <value>The tutorial green matter.</value>
    public float TutorialGreenMatter
    {
        get { return m_TutorialGreenMatter; }
        set { m_TutorialGreenMatter = value; }
    }

    /// <summary>
    /// Gets or sets the particle prefab.
    /// </summary>
    /// <value>The particle prefab.</value>
    public GameObject ParticlePrefab
    {
        get { return m_ParticlePrefab; }
        set { m_ParticlePrefab = value; }
    }

    #endregion

    /// <summary>
    /// Copy the specified original.
    /// </summary>
    /// <param name="original">Original.</param>
    public override void Copy(BlockStats original)
    {
        // Do base copy.
        base.Copy(original);

        // Miscellaneous block.
        CollectableStats originalCollectableStats = (CollectableStats)original;
        GreenMatter = originalCollectableStats.GreenMatter;
        TutorialGreenMatter = originalCollectableStats.TutorialGreenMatter;
        ParticlePrefab = originalCollectableStats.ParticlePrefab;

    }
}
