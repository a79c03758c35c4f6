using System;
using UnityEngine;

/// <summary>
/// Collectable.
/// </summary>
[RequireComponent(typeof(CollectableStats))]
public class Collectable : BlockBase
{

    // Stats.
    [SerializeField]
    private CollectableStats m_Stats;

    // Player's layermask for triggers.
    private int m_PlayerLayerMask;

    #region Getters/Setters

    /// <summary>
    /// Gets the miscellaneous block stats.
    /// </summary>
    /// <value>The stats.</value>
    public CollectableStats Stats
    {
        get { return m_Stats; }
    }

    /// <summary>
    /// Gets the stats as the base class. Necessary for some pool manager functions to work correctly.
    /// </summary>
    /// <value>The stats.</value>
    protected override BlockStats GetStats()
    {
        return m_Stats;
    }

    #endregion

    protected override void Awake()
    {
        // Do base as well.
        base.Awake();

        // Get our own stats.
        m_Stats = gameObject.GetComponent<CollectableStats>();
    }

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// OnTriggerEnter2D is called when the Collider2D other enters the trigger (2D physics only).
    /// </summary>
    /// <param name="col">The other Collider2D involved in this collision.</param>
    public void OnTriggerEnter2D(Collider2D col)
    {
        // Check if the collider belongs to a player.
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "PlayerBody")
        {
            // Particles.
            ObjectPoolController.Instantiate(Stats.ParticlePrefab, transform.position, Quaternion.identity);

            Collect();
        }
    }

    // Old style spawner.
    public void Spawn(BlockStats stats, BlockBase parentBlock, Vector3 fv3LocalPosition, PhysicsMaterial2D material)
    {
        // Base checks for the right type of object through GetType()
        base.Spawn(stats, fv3LocalPosition, material);

        // Position relative to parent.
        Transform.position -= new Vector3(SpriteWidthOverTwo, 0.0f);

        // Set a relative position to the block in local position.
        Vector3 fv3Position = Transform.localPosition;

        // ArRrrr, things tend to implode because the block isn't properlly instantiated and pooled if we run in the editor. This check prevents the crunchy mess.
        if (parentBlock != null)
        {
            Transform.localPosition = parentBlock.Transform.position + fv3Position;
        }
    }

    public override void Spawn(BlockStats stats, Vector3 fv3LocalPosition, PhysicsMaterial2D material)
    {
        // Throw exception if this version is called, since we need to be attached to the fragment we belong to.
        throw new Exception("Do not call this version of Spawn, use the other one!");
    }

    /// <summary>
    /// Collect this item.
    /// </summary>
    private void Collect()
    {
        // Make sure we can no longer collide.
        DisableCollider();

        // Add greenmatter!
        if (MonoSingleton<TutorialManager>.Instance.IsRunning)
        {
            GameManager.Instance.Boost.AddBoost(m_Stats.TutorialGreenMatter);
        }
        else
        {
            GameManager.Instance.Boost.AddBoost(m_Stats.GreenMatter);
        }

        // Cut
        gameObject.SetActive(false);

        // Return to pool.
        ReturnToPool();
    }

    /// <summary>
    /// Raises the return to pool event.
    /// </summary>
    protected override void OnReturnToPool()
    {
        PoolManager.ReturnCollectable(this);
    }

}
