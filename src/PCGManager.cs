/*
 * Places obstacles and collectables procedurally, one tile per call, for ground and mid-air rows.
 * For each call, a gap-indexed percentage, ramped by DifficultyRampingController, decides whether
 * to place. Then a weighted roulette over the row of the previous block type picks what to place.
 * SetPCGStats loads the difficulty level's stats and recomputes the row sums the roulette needs.
 * Game events turn generation on or off. A MidAirStart roll opens a mid-air section, and a failed
 * mid-air placement or disabling closes it.
 */
using UnityEngine;
using System;

public class PCGManager : MonoBehaviour
{
    /// <summary>
    /// Sorting layer name written into collectable stats before each obstacle-attached collectable
    /// spawns.
    /// </summary>
    [SerializeField] string m_CollectableLayer;
    [SerializeField] private StuffFactory m_StuffFactory = null;
    [SerializeField] private PoolManager m_PoolManager = null;
    [SerializeField] private PhysicsMaterial2D m_SlippyMaterial;
    bool m_bIsMidAirSection; //true when the player is in mid air section; false otherwise.
    bool m_bIsPCGEnabled;
    float[] m_BlockWeightingSumList; //conatins sums for all weighting lists.
    /// <summary>
    /// Mid-air counterpart of m_BlockWeightingSumList: one sum per row of the mid-air generation
    /// matrix.
    /// </summary>
    float[] m_MidAirBlockWeightingSumList;
    /// <summary>
    /// Tiles skipped since the last placement; used as the index into PercentageList, so longer
    /// gaps can raise the chance.
    /// </summary>
    int m_nNumTilesSinceLastBlock;
    int m_nNumTilesSinceLastMidAirBlock;

    /// <summary>
    /// Selects the roulette row for the next pick; InitialiseLevel sets it to Empty at level start.
    /// </summary>
    private EBlockType m_PreviousBlockType = EBlockType.None;
    private EMidAirBlockType m_PreviousMidAirBlockType = EMidAirBlockType.None;

    //member initliasation,
    DifficultyRampingController m_DifficultyRampingController;
    BlockAppearanceStats m_CurrentGroundBlockAppearanceStats;
    BlockGenerationStats m_CurrentGroundBlockGenerationStats;
    BlockAppearanceStats m_CurrentMidAirBlockAppearanceStats;
    MidAirBlockGenerationStats m_CurrentMidAirBlockGenerationStats;
    CollectableAppearanceStats m_CurrentCollectableAppearanceStats;
    GameStats m_GameStats;
    GameRefs m_GameRefs;

    /// <summary>
    /// GameStats and GameRefs must be cached before SetPCGStats(0), which reads the difficulty
    /// levels from GameRefs.
    /// </summary>
    private void Awake()
    {
        m_GameStats = GameManager.Instance.GameStats;
        m_DifficultyRampingController = new DifficultyRampingController();
        m_GameRefs = GameManager.Instance.GameRefs;
        SetPCGStats(0);
        m_CurrentCollectableAppearanceStats = m_GameRefs.InGameCollectableAppearanceStats;
        InitialiseWeightingSums();

        EventManager.OnGameEvent += OnGameEvent;
    }

    /// <summary>
    /// The difficulty ramp only advances while generation is enabled.
    /// </summary>
    void Update()
    {
        if (m_bIsPCGEnabled)
        {
            m_DifficultyRampingController.UpdateTimer(Time.deltaTime);
        }
    }

    void OnDestroy()
    {
        EventManager.OnGameEvent -= OnGameEvent;
    }

    /// <summary>
    /// difficulty must not be negative; values past the end clamp to the last level, so with 3
    /// levels a request for 7 uses level 2.
    /// </summary>
    public void SetPCGStats(int difficulty)
    {

        //clamp difficulty to the number of stats/
        if ( difficulty >= m_GameRefs.DifficultyLevels.Length )
        {
            difficulty = m_GameRefs.DifficultyLevels.Length - 1;
        }

        m_CurrentGroundBlockAppearanceStats = m_GameRefs.DifficultyLevels[difficulty].InGameGroundBlockAppearanceStats;
        m_CurrentGroundBlockGenerationStats = m_GameRefs.DifficultyLevels[difficulty].InGameGroundBlockGenerationStats;
        m_CurrentMidAirBlockAppearanceStats = m_GameRefs.DifficultyLevels[difficulty].InGameMidAirBlockAppearanceStats;
        m_CurrentMidAirBlockGenerationStats = m_GameRefs.DifficultyLevels[difficulty].InGameMidAirBlockGenerationStats;

        InitialiseWeightingSums();
    }

    /// <summary>
    /// Each generation list is a square Max by Max matrix where row i holds the weights that follow
    /// type i. For example a row of weights 2, 0, 3 sums to 5. Every list needs at least Max rows
    /// with Max values each.
    /// </summary>
    void InitialiseWeightingSums()
    {
        //calculate the sums of the rows on the BlockGenerationList
        m_BlockWeightingSumList = new float[(int)EBlockType.Max];
        float sum;
        for (int i = 0; i < (int)EBlockType.Max; ++i)
        {
            sum = 0.0f;
            for (int j = 0; j < (int)EBlockType.Max; ++j)
            {
                sum += m_CurrentGroundBlockGenerationStats.BlockGenerationList[i].BlockGenerationValues[j];
            }
            m_BlockWeightingSumList[i] = sum;
        }

        //Do the same for MidAir block list.
        m_MidAirBlockWeightingSumList = new float[(int)EMidAirBlockType.Max];
        for (int i = 0; i < (int)EMidAirBlockType.Max; ++i)
        {
            sum = 0.0f;
            for (int j = 0; j < (int)EMidAirBlockType.Max; ++j)
            {
                sum += m_CurrentMidAirBlockGenerationStats.MidAirBlockGenerationList[i].BlockGenerationValues[j];
            }
            m_MidAirBlockWeightingSumList[i] = sum;
        }
    }

    /// <summary>
    /// Previous types become Empty so the first picks of a level use the Empty rows; the ramp timer
    /// starts over.
    /// </summary>
    public void InitialiseLevel()
    {
        m_PreviousBlockType = EBlockType.Empty;
        m_PreviousMidAirBlockType = EMidAirBlockType.Empty;
        m_DifficultyRampingController.Reset();
    }

    /// <summary>
    /// Uses the ground-empty collectable chance and runs whether or not generation is enabled.
    /// </summary>
    public void PlaceCollectableAtPosition(Vector3 fv3Position)
    {
            bool bCollectablePlaced = IsCollectablePlaced(EBlockType.Empty);
            if (bCollectablePlaced)
            {
                AddCollectable( fv3Position );
            }
    }

    /// <summary>
    /// Returns false only while generation is disabled and true otherwise, even when nothing was
    /// placed. block_OUT is non-null only when a ground obstacle actually spawned.
    /// </summary>
    public bool PlaceBlockAtPosition(Vector3 fv3Position, ref BlockBase block_OUT)
    {
        block_OUT = null;

        if (m_bIsPCGEnabled == false)
        {
            return false;
        }

        bool bBlockPlaced = IsBlockPlaced(m_CurrentGroundBlockAppearanceStats, m_nNumTilesSinceLastBlock);
        if (bBlockPlaced)
        {
            // Place.
            BlockBase blockBase;
            EBlockType eBlockType = GetRandomBlock(m_PreviousBlockType);
            // MidAirStart spawns nothing on the ground. It opens the mid-air section, and the
            // stored MidAirStart makes the next mid-air call place a block no matter what its
            // percentage roll gave.
            if (eBlockType == EBlockType.MidAirStart)
            {
                m_bIsMidAirSection = true;
                m_nNumTilesSinceLastMidAirBlock = 0; //Set up for switch to ground blocks.
                m_nNumTilesSinceLastBlock = 0;
                m_PreviousBlockType = eBlockType; //blocks after this will be filled with empty blocks

                //If the player has swapped to the midair section, we don't want to 
                //also change it back to ground level.
            }
            else
            {
                // Spawn obstacles.
                blockBase = PlaceGroundObstacle(eBlockType, fv3Position);
                // A null result (no stats for the type, or an empty pool) leaves the previous type
                // and gap counter unchanged.
                if (blockBase != null)
                {
                    m_PreviousBlockType = eBlockType;
                    m_nNumTilesSinceLastBlock = 0;

                    //Check if Collectable is placed
                    bool bCollectablePlaced = IsCollectablePlaced(eBlockType);
                    if (bCollectablePlaced)
                    {
                        // PlaceGroundObstacle returns what PlaceObstacle took from the obstacle
                        // pool, so the cast holds.
                        AddCollectablesForObstacle((Obstacle)blockBase);
                    }

                    block_OUT = blockBase;
                }
            }
        }
        else
        {
            // The gap only grows when the roll places nothing.
            m_nNumTilesSinceLastBlock += 1;

            bool bCollectablePlaced = IsCollectablePlaced(EBlockType.Empty);
            if (bCollectablePlaced)
            {
            }
        }

        //set last block type
        if (m_nNumTilesSinceLastBlock > 2)
        {
            m_PreviousBlockType = EBlockType.Empty;
        }

        return true;
    }

    /// <summary>
    /// Returns false while disabled or outside a mid-air section; otherwise true with the same
    /// block_OUT rule as the ground method.
    /// </summary>
    public bool PlaceMidAirBlockAtPosition(Vector3 fv3Position, ref BlockBase block_OUT)
    {
        block_OUT = null;

        if (m_bIsPCGEnabled == false)
        {
            return false;
        }

        if (m_bIsMidAirSection == false)
        {
            return false;
        }

        bool bBlockPlaced = IsBlockPlaced(m_CurrentMidAirBlockAppearanceStats, m_nNumTilesSinceLastMidAirBlock);
        //Force a empty block if last was a start block.
        if (m_PreviousBlockType == EBlockType.MidAirStart)
        {
            // Clearing it means the forced placement happens only once per mid-air section.
            m_PreviousBlockType = EBlockType.Empty;
            bBlockPlaced = true;
        }
        if (bBlockPlaced)
        {
            // Place.
            BlockBase blockBase;

            EMidAirBlockType eBlockType = GetRandomMidAirBlock(m_PreviousMidAirBlockType);
            //Spawn obstacles.
            blockBase = PlaceMidAirObstacle(eBlockType, fv3Position);
            if (blockBase != null)
            {
                m_PreviousMidAirBlockType = eBlockType;
                m_nNumTilesSinceLastMidAirBlock = 0;

                //Check if Collectable is placed
                bool bCollectablePlaced = IsMidAirCollectablePlaced(eBlockType);
                if (bCollectablePlaced)
                {
                    AddCollectablesForObstacle((Obstacle)blockBase);
                }

                block_OUT = blockBase;
            }
            else
            {
                // When the factory has no stats for the picked type or the pool is empty, the
                // mid-air section ends and only ground placement continues.
                m_bIsMidAirSection = false;

            }
        }
        else
        {
            m_nNumTilesSinceLastMidAirBlock += 1;

            bool bCollectablePlaced = IsMidAirCollectablePlaced(EMidAirBlockType.Empty);
            if (bCollectablePlaced)
            {
            }
        }

        //set last block type
        if (m_nNumTilesSinceLastMidAirBlock > 0)
        {
            m_PreviousMidAirBlockType = EMidAirBlockType.Empty;
        }

        return true;
    }

    /// <summary>
    /// nGapSize indexes PercentageList, and DefaultPercentage covers any longer gap. Example: list
    /// [0,30,60] with gap 1 rolls against the ramped 30, gap 5 uses the default, and gap 0 never
    /// places.
    /// </summary>
    bool IsBlockPlaced(BlockAppearanceStats appearanceStats, int nGapSize)
    {
        float fBlockPercentage;
        if (nGapSize < appearanceStats.PercentageList.Length)
        {
            fBlockPercentage = appearanceStats.PercentageList[nGapSize];
        }
        else
        {
            fBlockPercentage = appearanceStats.DefaultPercentage;
        }

        // Exactly 100 or 0 decide directly and skip the difficulty ramp; only values in between
        // are ramped and rolled.
        if (fBlockPercentage == 100.0f)
        {
            return true;
        }
        else if (fBlockPercentage == 0.0f)
        {
            return false;
        }
        else
        {
            fBlockPercentage = m_DifficultyRampingController.GetPercentage(fBlockPercentage);
            return UnityEngine.Random.Range(0.0f, 100.0f) < fBlockPercentage;
        }
    }

    /// <summary>
    /// Maps each ground block type to one of three collectable chances in percent; any other type,
    /// including MidAirStart, never gets a collectable.
    /// </summary>
    bool IsCollectablePlaced(EBlockType eBlockType)
    {
        float fPercentage;

        switch (eBlockType)
        {
            case EBlockType.Empty:
                fPercentage = m_CurrentCollectableAppearanceStats.GroundAppearance;
                break;
            case EBlockType.SingleBlock:
                fPercentage = m_CurrentCollectableAppearanceStats.ObstacleAppearance;
                break;
            case EBlockType.LongDouble:
            case EBlockType.HighDouble:
                fPercentage = m_CurrentCollectableAppearanceStats.ObstacleAppearance;
                break;
            case EBlockType.SingleDuck:
            case EBlockType.SingleRamp:
            case EBlockType.CarSection:
                fPercentage = m_CurrentCollectableAppearanceStats.JumpPathAppearance;
                break;
            default:
                return false;
        }

        return UnityEngine.Random.Range(0.0f, 100.0f) < fPercentage;
    }

    /// <summary>
    /// Mid-air version: empty tiles use the jump path chance, single and double blocks the block
    /// chance, and any other type gets none.
    /// </summary>
    bool IsMidAirCollectablePlaced(EMidAirBlockType eMidAirBlockType)
    {
        float fPercentage;
        switch (eMidAirBlockType)
        {
            case EMidAirBlockType.Empty:
                fPercentage = m_CurrentCollectableAppearanceStats.MidAirJumpPathAppearance;
                break;
            case EMidAirBlockType.MidAirSingle:
            case EMidAirBlockType.MidAirDouble:
                fPercentage = m_CurrentCollectableAppearanceStats.MidAirBlockAppearance;
                break;
            default:
                return false;
        }
        return UnityEngine.Random.Range(0.0f, 100.0f) < fPercentage;
    }

    //Weighted probability for block
    EBlockType GetRandomBlock(EBlockType ePreviousBlockType)
    {

        //setup weight list from switch statement/enum
        int blockTypeIndex;
        // The previous type's int value selects both the weight row and its precomputed sum, and
        // the returned index is cast straight back to a block type.
        blockTypeIndex = RandomRoulette.RandomIndex(  m_CurrentGroundBlockGenerationStats.BlockGenerationList[(int)ePreviousBlockType].BlockGenerationValues, m_BlockWeightingSumList[(int)ePreviousBlockType]  );

        return (EBlockType)blockTypeIndex;
    }

    //Weightened probability for midair block
    EMidAirBlockType GetRandomMidAirBlock(EMidAirBlockType ePreviousMidAirBlockType)
    {
        int blockTypeIndex;
        blockTypeIndex = RandomRoulette.RandomIndex(m_CurrentMidAirBlockGenerationStats.MidAirBlockGenerationList[(int)ePreviousMidAirBlockType].BlockGenerationValues, m_MidAirBlockWeightingSumList[(int)ePreviousMidAirBlockType]);
        return (EMidAirBlockType)blockTypeIndex;
    }

    //This function places a predefined arrangement of dynamic block(s) based on the EBlockType (provided from the PCGManager)
    private BlockBase PlaceGroundObstacle(EBlockType eBlockType, Vector3 fv3LocalPosition)
    {
        //choose block.
        ObstacleStats stats = m_StuffFactory.GetRandomObstacle(eBlockType);
        if (stats == null)
        {
            return null;
        }

        return PlaceObstacle(stats, fv3LocalPosition);
    }

    private BlockBase PlaceMidAirObstacle(EMidAirBlockType eBlockType, Vector3 fv3LocalPosition)
    {
        //choose block
        ObstacleStats stats = m_StuffFactory.GetRandomMidAirBlock(eBlockType);
        if (stats == null)
        {
            return null;
        }

        // The gap count is reset before the pool is checked, so it also resets when no obstacle
        // can be taken.
        m_nNumTilesSinceLastMidAirBlock = 0; //restart gap count.

        return PlaceObstacle(stats, fv3LocalPosition);
    }

    /// <summary>
    /// Returns null when the obstacle pool is empty; otherwise it spawns the obstacle with the
    /// slippy physics material.
    /// </summary>
    BlockBase PlaceObstacle(ObstacleStats stats, Vector3 fv3LocalPosition)
    {
        Obstacle block = m_PoolManager.GetObstacle();
        if (block == null)
        {
            return null;
        }

        SpawnBlock( block, stats, fv3LocalPosition );

        return block;
    }

    /// <summary>
    /// Spawns one free-standing collectable with no parent block; it does nothing if the factory or
    /// the pool gives nothing.
    /// </summary>
    void AddCollectable(Vector3 fv3Position)
    {
        CollectableStats stats = m_StuffFactory.GetRandomCollectable();
        if (stats == null)
        {
            return;
        }

        Collectable collectable = m_PoolManager.GetCollectable();
        if (collectable == null)
        {
            return;
        }

        SpawnCollectable( collectable, stats, null, fv3Position );
    }

    /// <summary>
    /// One randomly chosen CollectableStats is used for every collectable placed on this obstacle.
    /// </summary>
    private void AddCollectablesForObstacle(Obstacle obstacle)
    {
        //Add collectable items
        CollectableStats stats = m_StuffFactory.GetRandomCollectable();
        if (stats == null)
        {
            return;
        }

        Collectable collectable;
        Vector3 fv3Position = new Vector3();

        // No collectable attachment arrangement, attach 1 collectable at desired hip height.
        if( obstacle.CollectableAttachPointList.Count == 0 )
        {
            collectable = m_PoolManager.GetCollectable();
            if (collectable == null || obstacle.Stats.Collider == null )
            {
                return;
            }

            stats.SortingLevel = m_CollectableLayer;

            // y is the top of the collider plus the low offset and x stays 0. For example, bounds
            // centre y 1 and height 2 give 2 plus CollectableOffsetLow.
            fv3Position.y = ( 0.5f * obstacle.Stats.Collider.bounds.size.y ) + obstacle.Stats.Collider.bounds.center.y + m_GameStats.CollectableOffsetLow;

            SpawnCollectable( collectable, stats, obstacle, fv3Position );

            return;
        }

        // The obstacle's root attach point is added again to each stored point, which already
        // includes the template root position.
        Vector2 groupAttachPoint = obstacle.CollectableRootAttachPoint;

        // Collectable attachment arrangement presented, iterate through and place each.
        for (int i = 0; i < obstacle.CollectableAttachPointList.Count; ++i)
        {
            collectable = m_PoolManager.GetCollectable();
            // If the pool runs dry partway through, the loop stops and the collectables already
            // placed stay.
            if (collectable == null)
            {
                return;
            }

            stats.SortingLevel = m_CollectableLayer;

            fv3Position.x = obstacle.CollectableAttachPointList[i].x + groupAttachPoint.x;
            fv3Position.y = obstacle.CollectableAttachPointList[i].y + groupAttachPoint.y;

            SpawnCollectable( collectable, stats, obstacle, fv3Position );
        }
    }

    void SpawnBlock( BlockBase block, BlockStats stats, Vector3 fv3LocalPosition)
    {
        block.Spawn( stats, fv3LocalPosition, m_SlippyMaterial );
    }

    void SpawnCollectable( Collectable collectable, CollectableStats stats, BlockBase parentBlock, Vector3 fv3LocalPosition )
    {
        collectable.Spawn( stats, parentBlock, fv3LocalPosition, m_SlippyMaterial );
    }

    void AddCollectable(EBlockType eBlockType, FloorTile floorTile)
    {
    }


    void AddMidAirCollectable(EMidAirBlockType eMidAirBlockType, FloorTile floorTile)
    {
    }

    /// <summary>
    /// Only the PCG enable and disable events are handled; all other events are ignored.
    /// </summary>
    void OnGameEvent(EGameEventId eGameEventId)
    {
        switch (eGameEventId)
        {
            case EGameEventId.PCGEnabled:
                OnEnablePCG();
                break;
            case EGameEventId.PCGDisabled:
                OnDisablePCG();
                break;
        }
    }

    void OnEnablePCG()
    {
        m_bIsPCGEnabled = true;
    }

    /// <summary>
    /// Disabling also ends any mid-air section, so generation resumes on the ground when it is
    /// enabled again.
    /// </summary>
    void OnDisablePCG()
    {
        m_bIsMidAirSection = false;
        m_bIsPCGEnabled = false;
    }
}
