/*
 * Turns a pooled object into an obstacle built from an ObstacleStats template. Spawn resets the
 * rigidbody, clones the template's platform collider, copies its scale and computes collectable
 * attach points. It can also set up a delayed hinge, drive the wheels and attach a pooled particle
 * effect. SetUpWheels must run before Spawn, because both wheel branches index the wheel arrays it
 * creates. Trigger and collision contacts are passed to GameManager, which calls
 * OnCollisionWithPlayer to stop collisions, spin the body out or play its effect, and shake the
 * camera. OnReturnToPool gives the particle and the obstacle back to PoolManager.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( ObstacleStats ), typeof( Rigidbody2D ) )]
public class Obstacle : BlockBase
{
    /// <summary>
    /// Clone of the template's platform collider made by Spawn; it is destroyed and rebuilt on
    /// every Spawn so a reused obstacle never carries two.
    /// </summary>
    [SerializeField] private Collider2D m_PlatformCollider;

    /// <summary>
    /// Parallel to m_WheelJoints: index i pairs a wheel object with the joint that holds it; both
    /// arrays are filled by SetUpWheels.
    /// </summary>
    private GameObject[] m_Wheels;
    private WheelJoint2D[] m_WheelJoints;
    /// <summary>
    /// Created on the first Spawn whose template has a hinge, then reused and only toggled on later
    /// spawns.
    /// </summary>
    private HingeJoint2D m_Hinge;
    private SpriteRenderer m_HingeSprite;
    private ObstacleStats m_Stats;
    /// <summary>
    /// Set by Spawn when the template has wheels; OnCollisionWithPlayer uses it to pick a layer
    /// change over DisableCollider.
    /// </summary>
    private bool m_bIsCar;

    /// <summary>
    /// Offsets in this obstacle's space, rebuilt on each Spawn; an empty list makes PCGManager
    /// place a single collectable above the collider instead.
    /// </summary>
    private List<Vector2> m_CollectableAttachPointList;
    private Vector2 m_CollectableRootAttachPoint;
    /// <summary>
    /// Borrowed from the particle pool in Spawn; cleared once it has been detached to play, so
    /// OnReturnToPool only returns an effect that is still attached.
    /// </summary>
    private ParticleBase m_ParticleEffect;

    public ObstacleStats Stats
    {
        get { return m_Stats; }
    }

    public List<Vector2> CollectableAttachPointList
    {
        get { return m_CollectableAttachPointList; }
    }

    public Vector2 CollectableRootAttachPoint
    {
        get { return m_CollectableRootAttachPoint; }
    }

    protected override BlockStats GetStats()
    {
        return m_Stats;
    }

    /// <summary>
    /// The attach point list is created here so that SetCollectableAttachPoints can Clear it on the
    /// first Spawn.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_CollectableAttachPointList = new List<Vector2>();

        m_Stats = gameObject.GetComponent<ObstacleStats>( );
        m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>( );
    }

    private void Start()
    {
        
    }

    /// <summary>
    /// Runs 0.01 s after Spawn through Invoke. It turns the hinge on and pushes the body sideways
    /// with an x force anywhere from -120 to 120.
    /// </summary>
    private void EnableHinge()
    {
        m_Hinge.enabled = true;
        GetComponent<Rigidbody2D>().AddForce( new Vector2( UnityEngine.Random.Range(-1.0f, 1.0f) * 120.0f, 0.0f ) );
    }

    /// <summary>
    /// Reconfigures this pooled obstacle from the template. Order matters: scale is copied before
    /// the attach points are computed, because they read the sign of localScale.x.
    /// </summary>
    public override void Spawn( BlockStats stats, Vector3 fv3LocalPosition, PhysicsMaterial2D material )
    {
        base.Spawn( stats, fv3LocalPosition, material);
        // Clears motion left over from earlier use. The body stays kinematic unless the hinge or
        // wheel branch below makes it dynamic.
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        GetComponent<Rigidbody2D>().angularVelocity = 0.0f;
        GetComponent<Rigidbody2D>().isKinematic = true;

        if (m_PlatformCollider != null)
        {
            Destroy(m_PlatformCollider);
        }
        m_PlatformCollider = null;

        var obstacleStats = ( ObstacleStats )stats;
        var collider = obstacleStats.PlatformCollider;
        // Only box and edge colliders are cloned; any other collider type leaves the obstacle
        // without a platform collider.
        var type = GetColliderType( collider );

        switch (type)
        {
            case EBlockColliderType.Box2D:
                CloneBoxCollider( ( BoxCollider2D )obstacleStats.PlatformCollider, ref m_PlatformCollider, material );
                break;
            case EBlockColliderType.Edge2D:
                CloneEdgeCollider( ( EdgeCollider2D )obstacleStats.PlatformCollider, ref m_PlatformCollider, material );
                break;
            default:
                m_PlatformCollider = null;
                break;
        }

        gameObject.transform.localScale = stats.transform.localScale;

        SetCollectableAttachPoints( obstacleStats );

        if ( obstacleStats.Hinge != null )
        {
            if ( m_Hinge == null )
            {
                // The hinge sprite is a child object so its localPosition can follow the joint
                // anchor.
                m_Hinge = gameObject.AddComponent<HingeJoint2D>(); 

                var hingeSpriteGameObject = new GameObject( "HingeSprite" );
                hingeSpriteGameObject.transform.SetParent( transform );
                m_HingeSprite = hingeSpriteGameObject.AddComponent<SpriteRenderer>();
                m_HingeSprite.sortingLayerName = obstacleStats.SortingLevel;
                m_HingeSprite.sortingOrder = 10;
            }

            m_Hinge.anchor = obstacleStats.Hinge.anchor;
            // With no connected body the connected anchor is a world point: position (5,2) plus
            // anchor (0,1) pins the body at (5,3).
            m_Hinge.connectedAnchor = (Vector2)transform.position + obstacleStats.Hinge.anchor;
            m_Hinge.limits = obstacleStats.Hinge.limits;

            // The body must be dynamic so it can swing on the hinge.
            GetComponent<Rigidbody2D>().isKinematic = false;

            m_HingeSprite.sprite = obstacleStats.HingeSprite;
            m_HingeSprite.enabled = true;
            m_HingeSprite.transform.localPosition = m_Hinge.anchor;

            // The joint stays off until EnableHinge runs 0.01 s later and applies the sideways
            // push.
            m_Hinge.enabled = false;

            Invoke( "EnableHinge", 0.01f );
        }
        else if ( m_Hinge != null )
        {
            // The template has no hinge, so a hinge and sprite left over from earlier use are
            // hidden and switched off.
            m_HingeSprite.enabled = false;
            m_Hinge.enabled = false;
        }

        // Wheels.
        if ( obstacleStats.WheelCount() > 0 )
        {
            // Loops over the wheels made by SetUpWheels and reads template wheel data at the same
            // index, so the template needs at least that many wheels.
            for ( int i = 0; i < m_Wheels.Length; ++i )
            {
                m_Wheels[ i ].SetActive( true);
                m_Wheels[ i ].transform.localPosition = obstacleStats.GetWheelData( i ).wheelPosition;
                m_Wheels[i].GetComponent<Rigidbody2D>().isKinematic = false;
                // Each joint lives on this body and links to its wheel's body, anchored at that
                // wheel's local position.
                m_WheelJoints[ i ].connectedBody = m_Wheels[ i ].GetComponent<Rigidbody2D>();
                m_WheelJoints[ i ].anchor = obstacleStats.GetWheelData(i).wheelPosition;

                m_WheelJoints[i].enabled = true;
                // Fixed suspension on every spawn: damping 0.5, frequency 4, axis angle 90
                // degrees.
                JointSuspension2D suspension = new JointSuspension2D();
                suspension.dampingRatio = 0.5f;
                suspension.frequency = 4.0f;
                suspension.angle = 90.0f;
                m_WheelJoints[i].suspension = suspension;

            }

            m_bIsCar = true;
            gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
        }
        else // Encase the predefined wheels for this block are disabled.
        {
            // No wheels in the template, so every wheel made by SetUpWheels is hidden and its
            // joint disabled.
            for (int i = 0; i < m_Wheels.Length; ++i)
            {
                m_Wheels[i].SetActive(false);
                m_WheelJoints[i].enabled = false;
            }
            m_bIsCar = false;
        }

        // Particle effect.
        if( m_Stats.ParticleSystemPrefab == null || m_Stats.ParticleSprite == null)
            return;

        // The pool can be empty; the obstacle then spawns with no particle effect.
        m_ParticleEffect = GameManager.Instance.PoolManager.GetParticleBase();
        if (m_ParticleEffect == null)
        {
            Debug.LogWarning("No more pooled particle effects available!");
            return;
        }

        m_ParticleEffect.SetSprite(m_Stats.ParticleSprite);
        // The effect is parented at the local origin so it travels with the obstacle until
        // PlayParticleEffectAndDetach moves it.
        m_ParticleEffect.Transform.parent = gameObject.transform;
        m_ParticleEffect.transform.localPosition = Vector3.zero;
        m_ParticleEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// Creates count wheel instances parented to this object, kinematic until Spawn activates them,
    /// and adds one WheelJoint2D per wheel on this object.
    /// </summary>
    public void SetUpWheels( int count, GameObject wheelPrefab )
    {
        m_Wheels = new GameObject[count];
        m_WheelJoints = new WheelJoint2D[count];
        for( int i = 0; i < count; ++i )
        {
            m_Wheels[ i ] = Instantiate( wheelPrefab );
            m_Wheels[i].transform.SetParent(transform);
            m_Wheels[i].GetComponent<Rigidbody2D>().isKinematic = true;
            m_WheelJoints[ i ] = gameObject.AddComponent<WheelJoint2D>();
        }
    }

    /// <summary>
    /// Builds each attach point as the child's local position, with x mirrored when the obstacle is
    /// flipped, plus the template root's local position. Example: child (1,2), root (3,0), scale.x
    /// -1 gives modifier -1 and point (2,2).
    /// </summary>
    private void SetCollectableAttachPoints( ObstacleStats stats )
    {
        m_CollectableAttachPointList.Clear( );

        // No collectable groups
        if( stats.CollectableArrangementPrefab == null || stats.CollectableRootAttachPoint == null )
            return;

        GameObject childGO; //! Child game object of CollectableAttachPointsRoot
        Vector3 localPosition; //! Local pos of item inside of CollectableAttachPointsRoot
        Vector3 groupAttachPosition = stats.CollectableRootAttachPoint.transform.localPosition;

        int nNumCollectableArrangementPoints = stats.CollectableArrangementPrefab.transform.childCount;
        // Any x scale below -0.1 counts as flipped; a scale between -0.1 and 0 is not mirrored.
        int modifier = transform.localScale.x < -0.1f ? -1 : 1;

        // Empty group
        if( nNumCollectableArrangementPoints == 0 )
            return;

        for( int i = 0; i < nNumCollectableArrangementPoints; ++i )
        {
            childGO = stats.CollectableArrangementPrefab.transform.GetChild( i ).gameObject;

            // Check tag.
            if (childGO.tag != "CollectableGroupItem")
                continue;

            localPosition = childGO.transform.localPosition;
            m_CollectableAttachPointList.Add( new Vector2( ( modifier * localPosition.x ) + groupAttachPosition.x, localPosition.y + groupAttachPosition.y ) );
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        GameManager.Instance.OnObstacleHitTrigger( this, collider );
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameManager.Instance.OnObstacleHitCollider( this, collision );
    }

    /// <summary>
    /// Moves the wheels and the body onto the NonCollidingObject layer, which SetAsZombie also
    /// treats as final.
    /// </summary>
    private void MakeNonColliding()
    {
        for (int i = 0; i < m_Wheels.Length; ++i)
        {
            // setting the layer of the object's wheels to the hidden layer
            m_Wheels[i].layer = LayerMask.NameToLayer("NonCollidingObject");
        }
        // setting this object's layer to the hidden layer
        gameObject.layer = LayerMask.NameToLayer("NonCollidingObject");
    }

    /// <summary>
    /// Wheeled obstacles change layer while the others lose their collider. After the sound and
    /// reaction, the body is moved to DestroyedObject in both cases, and a car's wheels stay on
    /// NonCollidingObject.
    /// </summary>
    public void OnCollisionWithPlayer()
    {
        if (m_bIsCar)
        {
            MakeNonColliding();
        }
        else
        {
            DisableCollider();
        }

        AudioController.Play( "SFX_Collision" );

        // Immovable obstacles only play their particle effect; every other obstacle gets the
        // spin-out force.
        if ( m_Stats.IsImmovable )
            OnImpact();
        else if (m_Stats.IsDustructable)
            OnSpinOut();
        else
        OnSpinOut();

        // The destruction effect is spawned only when a material is set and the flock is not
        // empty. It is taken off any parent so it does not follow the obstacle.
        if (Stats.DestructionMaterial != DestructionMaterial.none && GameManager.Instance.FlockSize > 0)
        {
            var effect = ObjectPoolController.Instantiate(GameManager.Instance.GameRefs.DestructionTypes.GetDestructioneffect(Stats.DestructionMaterialID), transform.position, Quaternion.identity);
            effect.transform.SetParent(null);
        }

        gameObject.layer = LayerMask.NameToLayer("DestroyedObject");

        GameManager.Instance.GameCamera.DoCameraShake();
    }

    private void OnImpact( )
    {
        PlayParticleEffectAndDetach();
    }

    /// <summary>
    /// Plays the effect and parents it to the pool root so it outlives the obstacle. Clearing the
    /// field stops OnReturnToPool from returning it while it plays.
    /// </summary>
    private void PlayParticleEffectAndDetach()
    {
        if (m_ParticleEffect == null )
            return;

        m_ParticleEffect.Play();

        m_ParticleEffect.Transform.parent = GameManager.Instance.PoolManager.RootGO.transform;
        m_ParticleEffect = null;
    }

    /// <summary>
    /// Chooses a random sprite corner from its half-extents and a matching sideways force. Example:
    /// extents (0.5,0.25) can give position (0.5,-0.25) and force (5,-5); the x sign of the force
    /// always matches the chosen side.
    /// </summary>
    private void OnSpinOut()
    {
        Vector2 torqueForce;
        Vector2 forcePos;

        float torqueMultiplier = 5.0f;
        float gravityMultiplier = 5.0f;
        float extentsX = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.extents.x;
        float extentsY = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.extents.y;
        
        // Define the torque force and its offset from the pivot
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            forcePos.x = extentsX;
            torqueForce.x = gravityMultiplier;
        }
        else
        {
            forcePos.x = -extentsX;
            torqueForce.x = -gravityMultiplier;
        }

        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            forcePos.y = extentsY;
        }
        else
        {
            forcePos.y = -extentsY;
        }
        torqueForce.y = -torqueMultiplier;

        // Apply the spin out
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().AddForceAtPosition(torqueForce, forcePos);
    }

    /// <summary>
    /// Returns one of the four sprite corners, built from its half-extents with each sign picked at
    /// random.
    /// </summary>
    private Vector2 GetRandomForcePosition()
    {
        Vector2 forcePos;
        float extentsX = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.extents.x;
        float extentsY = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.extents.y;
        forcePos.x = UnityEngine.Random.Range(0, 2) == 0 ? -extentsX : extentsX;
        forcePos.y = UnityEngine.Random.Range(0, 2) == 0 ? -extentsY : extentsY;
        return forcePos;
    }

    /// <summary>
    /// The particle still attached, if any, goes back to its pool before the obstacle itself.
    /// </summary>
    protected override void OnReturnToPool( )
    {
        if ( m_ParticleEffect != null )
            PoolManager.ReturnParticle( m_ParticleEffect );
        PoolManager.ReturnObstacle(this);
    }

    /// <summary>
    /// Does nothing once the obstacle is on NonCollidingObject. Otherwise it switches between the
    /// Zombie layer and the layer named in this object's stats.
    /// </summary>
    public void SetAsZombie(bool bIsZombie)
    {
        if (gameObject.layer == LayerMask.NameToLayer("NonCollidingObject"))
        {
            return;
        }

        if (bIsZombie)
        {
            gameObject.layer = LayerMask.NameToLayer("Zombie");
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer(m_Stats.ObjectLayer);
        }
    }
    
}
