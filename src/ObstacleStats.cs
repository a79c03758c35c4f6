/*
 * Holds the serialized settings of one obstacle type, which Obstacle.Spawn reads to set up a
 * pooled obstacle. Wheels, hinge and collectable layout are kept as scene references, and wheel
 * data is read from them on demand. Copy takes the fields from another instance, sharing the
 * references rather than cloning them.
 */
using System;
using UnityEngine;

/// <summary>
/// Snapshot of one template wheel, built fresh by each GetWheelData call.
/// </summary>
public class WheelData
{
    public Vector3 wheelPosition;
    public PhysicsMaterial2D wheelMaterial;
}

[Serializable]
public class ObstacleStats : BlockStats
{
    [SerializeField]
    private Collider2D m_PlatformCollider;

    [SerializeField]
    private bool m_IsDustructable;

    [SerializeField]
    private DestructionMaterial m_DestructionMaterial = DestructionMaterial.none;

    [SerializeField]
    private bool m_IsImmovable;

    [SerializeField]
    private ParticleBase m_ParticleSystemPrefab;

    [SerializeField]
    private Sprite m_ParticleSprite;

    [SerializeField]
    private GameObject m_CollectableRootAttachPoint;

    [SerializeField]
    private GameObject m_CollectableArrangementPrefab;

    /// <summary>
    /// Template wheel objects; only their local positions and box collider materials are read.
    /// </summary>
    [SerializeField]
    private GameObject[] m_Wheels;

    /// <summary>
    /// Public fields that are also exposed read-only through Hinge and HingeSprite; a null hinge
    /// means Spawn sets up no hinge.
    /// </summary>
    public HingeJoint2D m_Hinge;
    public Sprite m_HingeSprite;

    // Properties.
    public Collider2D PlatformCollider
    {
        get { return m_PlatformCollider; }
        set { m_PlatformCollider = value; }
    }

    public bool IsDustructable
    {
        get { return m_IsDustructable; }
        set { m_IsDustructable = value; }
    }

    public DestructionMaterial DestructionMaterial
    {
        get { return m_DestructionMaterial; }
    }

    public int DestructionMaterialID
    {
        // The enum value cast to int, which Obstacle passes to the destruction effect lookup.
        get { return (int)m_DestructionMaterial; }
    }

    public bool IsImmovable
    {
        get { return m_IsImmovable; }
        set { m_IsImmovable = value; }
    }

    public ParticleBase ParticleSystemPrefab
    {
        get { return m_ParticleSystemPrefab; }
        set { m_ParticleSystemPrefab = value; }
    }

    public Sprite ParticleSprite
    {
        get { return m_ParticleSprite; }
        set { m_ParticleSprite = value; }
    }

    public GameObject CollectableRootAttachPoint
    {
        get { return m_CollectableRootAttachPoint; }
        set { m_CollectableRootAttachPoint = value; }
    }

    public GameObject CollectableArrangementPrefab
    {
        get { return m_CollectableArrangementPrefab; }
        set { m_CollectableArrangementPrefab = value; }
    }

    public int WheelCount()
    {
        return m_Wheels.Length;
    }

    /// <summary>
    /// Needs a BoxCollider2D on the wheel at index; each call allocates a new WheelData.
    /// </summary>
    public WheelData GetWheelData(int index)
    {
        return new WheelData()
        {
            wheelPosition = m_Wheels[index].transform.localPosition,
            wheelMaterial = m_Wheels[index].GetComponent<BoxCollider2D>().sharedMaterial
        };
    }

    public HingeJoint2D Hinge
    {
        get { return m_Hinge; }
    }

    public Sprite HingeSprite
    {
        get { return m_HingeSprite; }
    }

    /// <summary>
    /// original must be an ObstacleStats, or the cast throws. m_Wheels ends up as the same array
    /// object as the source's, so both share later changes to its elements.
    /// </summary>
    public override void Copy( BlockStats original )
    {
        base.Copy( original );

        var obstacleStats = ( ObstacleStats )original;

        m_IsDustructable = obstacleStats.IsDustructable;
        m_DestructionMaterial = obstacleStats.DestructionMaterial;
        m_IsImmovable = obstacleStats.IsImmovable;
        m_ParticleSystemPrefab = obstacleStats.ParticleSystemPrefab;
        m_ParticleSprite = obstacleStats.ParticleSprite;

        m_CollectableRootAttachPoint = obstacleStats.CollectableRootAttachPoint;
        m_CollectableArrangementPrefab = obstacleStats.CollectableArrangementPrefab;
        m_Wheels = obstacleStats.m_Wheels;

        m_Hinge = obstacleStats.Hinge;
        m_HingeSprite = obstacleStats.HingeSprite;
    }
};
