using System;
using UnityEngine;

/// <summary>
/// Base for Blocks - thing in Fragments.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public abstract class BlockBase : MonoBehaviour
{

    // The root object transform.
    protected Transform m_Transform;

    // Object's pool manager.
    private PoolManager m_PoolManager;

    // Object's collider.
    protected Collider2D m_Collider;

    // Object's sprite renderer.
    protected SpriteRenderer m_SpriteRenderer;

    // ######### Block Metadata - this gets computed from the sprite.

    // Block width of base placeable block.
    private float m_fBlockWidth;

    // Flag if this block can be removed after it leaves the screen.
    private bool m_bIsRemovable = false;

    // Flag as to whether we should check if the Block is visible.
    private bool m_bCheckIfVisible = false;

    // Flag as to whether we should check if the Block has left the screen.
    private bool m_bCheckIfInvisible = false;

    // Half of the width of the sprite - used for initial spawn.
    private float m_fSpriteWidthOverTwo;

    // We take the longest length to support rotating.
    private float m_fSpriteLongestLength;

    private EdgeCollider2D edgeCollider;

    #region Getters / Setters

    /// <summary>
    /// Gets the transform of this object.
    /// </summary>
    /// <value>The transform.</value>
    public Transform Transform
    {
        get { return m_Transform; }
    }

    /// <summary>
    /// Gets or sets the pool manager used to pool elements.
    /// </summary>
    /// <value>The pool manager.</value>
    public PoolManager PoolManager
    {
        get { return m_PoolManager; }
        set { m_PoolManager = value; }
    }

    /// <summary>
    /// Gets or sets the sprite renderer.
    /// </summary>
    /// <value>The sprite renderer.</value>
    public SpriteRenderer SpriteRenderer
    {
        get { return m_SpriteRenderer; }
        set { m_SpriteRenderer = value; }
    }

    /// <summary>
    /// Gets the width of the block.
    /// </summary>
    /// <value>The width of the block.</value>
    public float BlockWidth
    {
        get { return m_fBlockWidth; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="BlockBase"/> is removable after it leaves the screen.
    /// </summary>
    /// <value><c>true</c> if is removable; otherwise, <c>false</c>.</value>
    public bool IsRemovable
    {
        get { return m_bIsRemovable; }
        set { m_bIsRemovable = value; }
    }

    /// <summary>
    /// Gets the width of the sprite divided by two- for initial spawn coords.
    /// </summary>
    /// <value>The width of the sprite over two.</value>
    public float SpriteWidthOverTwo
    {
        get { return m_fSpriteWidthOverTwo; }
    }

    /// <summary>
    /// Gets the longest size of the sprite - for checking off-screen.
    /// </summary>
    /// <value>The width of the sprite.</value>
    public float SpriteLongestLength
    {
        get { return m_fSpriteLongestLength; }
    }

    #endregion

    #region Initialisation

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    protected virtual void Awake()
    {
        m_Transform = gameObject.transform;
        m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        m_Collider = gameObject.GetComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
    }

    #endregion

    #region Per-Frame Update

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        if (m_bCheckIfVisible && !IsOffScreen())
        {
            // Tell the system that the block became visible for forked path or removability purposes.
            OnBlockBecameVisible();
        }

        if (m_bCheckIfInvisible && IsOffScreen())
        {
            // Tell the system that the block is no longer visible.
            OnBlockBecameInvisible();
        }
    }
    #endregion

    #region Pooling

    /// <summary>
    /// Return this block to the pool manager.
    /// </summary>
    public void ReturnToPool()
    {

        // Child classes should have derived stats classes. We need these stats to set the object as back in the pool.
        BlockStats objStats = GetStats();

        // Reset the object's layer.
        this.gameObject.layer = objStats.gameObject.layer;

        // Continue with the return-to-pool sequence for the child object.
        OnReturnToPool();
    }

    /// <summary>
    /// Enables the collider on this stats.
    /// </summary>
    public void EnableCollider()
    {
        // Enable colliders on any physical objects, or else cause a null exception.
        EnableCollider(true);
    }

    /// <summary>
    /// Disables the collider on this stats.
    /// </summary>
    public void DisableCollider()
    {
        // Enable colliders on any physical objects, or else cause a null exception.
        EnableCollider(false);
    }

    /// <summary>
    /// Enables the collider on this stats.
    /// </summary>
    private void EnableCollider(bool bEnable)
    {
        // Enable colliders on any physical objects, or else cause a null exception.
        if (m_Collider != null)
        {
            m_Collider.enabled = bEnable;
        }
    }

    /// <summary>
    /// Derived classes override this to return the BlockStats with them.
    /// </summary>
    /// <returns>The BlockStats used to set up the object.</returns>
    protected abstract BlockStats GetStats();

    /// <summary>
    /// Derived classes override this to return the object back to the requisite pool.
    /// </summary>
    protected abstract void OnReturnToPool();

    #endregion

    #region Block Setup

    /// <summary>
    /// Spawn the specified stats, position, and optional PhysicsMaterial2D.
    /// </summary>
    /// <param name="stats">BlockStats.</param>
    /// <param name="fv3Position">Position as a Vector3.</param>
    /// <param name="material">PhysicsMaterial2D - just set in Block Type Configuration in the Inspector.</param>
    public virtual void Spawn(BlockStats stats, Vector3 fv3Position, PhysicsMaterial2D material = null)
    {

        // Get fixed local position from the original prefab.
        Vector3 fv3LocalPosition = stats.transform.localPosition;

        // Get the correct subtype from the derived type and perform a copy - stats will be correct.
        BlockStats ourStats = GetStats();

        // If there's no material passed, use DefaultPhysicsMaterial
        if (material == null)
        {
            material = GameManager.Instance.GameRefs.DefaultPhysicsMaterial;
        }

        // Copy over the stats.
        ourStats.Copy(stats);

        // Assign the sprite from the stats.
        SetSprite(ourStats.Sprite);

        // Set the sorting layer.
        SpriteRenderer.sortingLayerName = ourStats.SortingLevel;

        // Align to X-Axis with start of ourselves, not ending up in the middle, which Unity likes to do for us...
        fv3LocalPosition.x += m_fSpriteWidthOverTwo;

        // Set the program layer.
        gameObject.layer = LayerMask.NameToLayer(ourStats.ObjectLayer);

        // Set the tag of this object to the tag of ourselves.
        gameObject.tag = stats.gameObject.tag;

        // Set the name of the block, for sanity.
        gameObject.name = stats.name;

        // Set relative to parent. We fixed the local position before.
        Transform ourTransform = gameObject.transform;
        ourTransform.localRotation = Quaternion.Euler(Vector3.zero);
        ourTransform.localPosition = fv3Position + fv3LocalPosition;

        // Become visible.
        gameObject.SetActive(true);

        // Do any setup for the Collider2D. Destroy old one first.
        if (m_Collider != null)
        {
            Destroy(m_Collider);
        }

        // Clear.
        m_Collider = null;

        // Get the collider type.
        EBlockColliderType eColliderType = GetColliderType(stats.Collider);

        // Only clone the box collider if there is one on the original prefab.
        if (stats.Collider != null)
        {

            // Set up collider from what was on the original stats prefab.
            switch (eColliderType)
            {
                // Clone the 2D Box collider.
                case EBlockColliderType.Box2D:
                    CloneBoxCollider((BoxCollider2D)stats.Collider, ref m_Collider, material);
                    break;

                // Clone the 2D Edge collider.
                case EBlockColliderType.Edge2D:
                    CloneEdgeCollider((EdgeCollider2D)stats.Collider, ref m_Collider, material);
                    break;

                // None? Add a Box2D with nothing in it.
                default:
                    CloneBoxCollider(null, ref m_Collider, material);
                    break;
            }

            // Enable the collider we've created or returned.
            m_Collider.enabled = true;
        }

        // Set up the flag for checking when the object is off the screen so we can put it back in the pool.
        m_bCheckIfInvisible = false;
        m_bCheckIfVisible = true;
    }

    /// <summary>
    /// Gets the type of the collider.
    /// </summary>
    /// <returns>The collider type.</returns>
    /// <param name="collider">The Collider2D.</param>
    protected EBlockColliderType GetColliderType(Collider2D collider)
    {
        // Null needs to be different to a box...
        if (collider == null)
        {
            return EBlockColliderType.None;
        }

        // Is it a box collider? Any other than a box or an edge gets a plain box.
        if (collider.GetType() == typeof(BoxCollider2D))
        {
            return EBlockColliderType.Box2D;
        }
        return (collider.GetType() == typeof(EdgeCollider2D)) ? EBlockColliderType.Edge2D : EBlockColliderType.None;
    }

    /// <summary>
    /// Clones the box collider.
    /// </summary>
    /// <param name="sourceCollider">Source collider.</param>
    /// <param name="cloneCollider">Clone collider.</param>
    /// <param name="physicsMaterial">Physics material.</param>
    protected void CloneBoxCollider(BoxCollider2D sourceCollider, ref Collider2D cloneCollider, PhysicsMaterial2D physicsMaterial)
    {
        cloneCollider = gameObject.AddComponent<BoxCollider2D>();
        cloneCollider.sharedMaterial = physicsMaterial;
        cloneCollider.isTrigger = false;

        // Copy the original box collider values.
        if (sourceCollider != null)
        {
            cloneCollider.isTrigger = sourceCollider.isTrigger;
            ((BoxCollider2D)cloneCollider).offset = sourceCollider.offset;
            ((BoxCollider2D)cloneCollider).size = sourceCollider.size;
        }
    }

    /// <summary>
    /// Clones the edge collider.
    /// </summary>
    /// <param name="sourceCollider">Source collider.</param>
    /// <param name="cloneCollider">Clone collider.</param>
    /// <param name="physicsMaterial">Physics material.</param>
    protected void CloneEdgeCollider(EdgeCollider2D sourceCollider, ref Collider2D cloneCollider, PhysicsMaterial2D physicsMaterial)
    {
        // Create the new EdgeCollider2D
        cloneCollider = gameObject.AddComponent<EdgeCollider2D>();

        // Set the physics material.
        cloneCollider.sharedMaterial = physicsMaterial;

        // Copy over the original EdgeCollider2D values.
        if (sourceCollider != null)
        {
            cloneCollider.isTrigger = sourceCollider.isTrigger;
            ((EdgeCollider2D)cloneCollider).points = sourceCollider.points;
        }
    }

    /// <summary>
    /// Set up from metadata.
    /// </summary>
    /// <param name="sprite">Sprite.</param>
    protected void SetSprite(Sprite sprite)
    {
        // Make sure we a have sprite renderer.
        if (m_SpriteRenderer == null)
        {
            throw new Exception("No sprite renderer!");
        }

        // Set the sprite for this item.
        m_SpriteRenderer.sprite = sprite;

        // Make sure the sprite is set.
        if (sprite == null)
        {
            m_fBlockWidth = 0.0f;
            m_fSpriteWidthOverTwo = 0.0f;
            m_fSpriteLongestLength = 0.0f;
        }
        else
        {
            // Set the block width based on the bounds of the sprite renderer.
            m_fBlockWidth = m_SpriteRenderer.bounds.size.x;
            m_fSpriteWidthOverTwo = m_fBlockWidth * 0.5f;
            m_fSpriteLongestLength = Mathf.Max(m_fBlockWidth, m_SpriteRenderer.bounds.size.y);
        }
    }

    #endregion

    #region Visibility Functions

    /// <summary>
    /// Raises the block became visible event.
    /// </summary>
    private void OnBlockBecameVisible()
    {
        // Check if we should become a forked path spawner here.
        GameManager.Instance.OnBlockBecameVisible(this, true);

        // Stop checking if we became visible.
        m_bCheckIfVisible = false;

        // Start checking if we left the screen - for pool population.
        m_bCheckIfInvisible = true;
    }

    /// <summary>
    /// Raises the block became invisible event.
    /// </summary>
    private void OnBlockBecameInvisible()
    {
        // Check if we are removable - left-hand side of the screen by more than sprite width, plus a threshold.
        GameManager.Instance.OnBlockBecameVisible(this, false);

        // ######### Don't track visibility anymore.
        m_bCheckIfInvisible = false;
    }

    /// <summary>
    /// Gets the right hand edge position x.
    /// </summary>
    /// <returns>The right hand edge position x.</returns>
    public float GetRightHandEdgePositionX()
    {
        return Transform.position.x + m_fSpriteWidthOverTwo;
    }

    /// <summary>
    /// Determines if this instance is off screen.
    /// </summary>
    /// <returns><c>true</c> if the specified block is off screen; otherwise, <c>false</c>.</returns>
    public bool IsOffScreen()
    {
        // Get position.
        Vector3 fv3Position = transform.position;

        // Check x-axis by length, off screen if less than 0.0.
        if (Camera.main.WorldToViewportPoint(fv3Position + (Vector3.right * m_fSpriteLongestLength)).x < 0.0f)
        {
            return true;
        }

        // Check x-axis by length, off screen if more than 1.0.
        if (Camera.main.WorldToViewportPoint(fv3Position - (Vector3.right * m_fSpriteLongestLength)).x > 1.0f)
        {
            return true;
        }

        // Check y-axis by length, off screen if less than 0.0.
        if (Camera.main.WorldToViewportPoint(fv3Position + (Vector3.up * m_fSpriteLongestLength)).y < 0.0f)
        {
            return true;
        }

        // Check y-axis by length, off screen if more than 1.0.
        if (Camera.main.WorldToViewportPoint(fv3Position - (Vector3.up * m_fSpriteLongestLength)).y > 1.0f)
        {
            return true;
        }

        return false;
    }

    #endregion
}
