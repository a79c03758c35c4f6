/*
 * Gathers the asset references the game needs into one ScriptableObject. DifficultySetup pairs
 * ground and mid-air appearance and generation stats for one difficulty level. GameRefs holds an
 * array of these alongside shared collectable, destruction, sheep, prefab and physics-material
 * references. All members are read-only getters over serialized fields, so values change only
 * through the asset itself. Start and Update have empty bodies.
 */
using UnityEngine;

/// <summary>
/// One entry of GameRefs.DifficultyLevels; the ground generation table is a BlockGenerationStats,
/// 10 by 10 by default, and the mid-air one a MidAirBlockGenerationStats, 4 by 4 by default.
/// </summary>
[System.Serializable]
public class DifficultySetup
{
	[SerializeField]
	private BlockAppearanceStats m_InGameGroundBlockAppearanceStats;
	public BlockAppearanceStats InGameGroundBlockAppearanceStats
	{
		get {
			return m_InGameGroundBlockAppearanceStats;
		}
	}

	[SerializeField]
	private BlockGenerationStats m_InGameGroundBlockGenerationStats;
	public BlockGenerationStats InGameGroundBlockGenerationStats
	{
		get {
			return m_InGameGroundBlockGenerationStats;
		}
	}

	[SerializeField]
	private BlockAppearanceStats m_InGameMidAirBlockAppearanceStats;
	public BlockAppearanceStats InGameMidAirBlockAppearanceStats
	{
		get {
			return m_InGameMidAirBlockAppearanceStats;
		}
	}

	[SerializeField]
	private MidAirBlockGenerationStats m_InGameMidAirBlockGenerationStats;
	public MidAirBlockGenerationStats InGameMidAirBlockGenerationStats
	{
		get {
			return m_InGameMidAirBlockGenerationStats;
		}
	}
}

public class GameRefs : ScriptableObject {

	[SerializeField]
	private DifficultySetup[] m_DifficultyLevels;
	/// <summary>
	/// Returns the serialized array itself, not a copy, so a caller writing into it changes the
	/// loaded asset's data.
	/// </summary>
	public DifficultySetup[] DifficultyLevels
	{
		get {
			return m_DifficultyLevels;
		}
	}

	[SerializeField]
	private CollectableAppearanceStats m_InGameCollectableAppearanceStats;
	public CollectableAppearanceStats InGameCollectableAppearanceStats
	{
		get {
			return m_InGameCollectableAppearanceStats;
		}
	}

	[SerializeField]
	private DestructionTypes m_DestructionTypes;
	public DestructionTypes DestructionTypes
	{
		get
		{
			return m_DestructionTypes;
		}
	}

	[SerializeField]
	private GameObject m_TrumperPrefab;
	public GameObject TrumperPrefab
	{
		get
		{
			return m_TrumperPrefab;
		}
	}

		[SerializeField]
		private SheepSetup[] m_FlockSheepSetup;
		public SheepSetup[] FlockSheepSetup
		{
			get
			{
				return m_FlockSheepSetup;
			}
		}

		/// <summary>
		/// Counts the flock entries, giving 0 instead of throwing when the array was never
		/// assigned.
		/// </summary>
		public int NumNPCs
		{
			get
			{
				return m_FlockSheepSetup == null ? 0 : m_FlockSheepSetup.Length;
			}
		}

		/// <summary>
		/// Kept apart from FlockSheepSetup, so it is not counted in NumNPCs.
		/// </summary>
		[SerializeField]
		private SheepSetup m_TimmySheepSetup;
		public SheepSetup TimmySheepSetup
		{
			get
			{
				return m_TimmySheepSetup;
			}
		}

		[SerializeField]
		private GameObject m_TapJumpTutorialPrefab;
		public GameObject TapJumpTutorialPrefab
		{
			get
			{
				return m_TapJumpTutorialPrefab;
			}
		}

		[SerializeField]
		GameObject m_HighJumpTutorialPrefab;
		public GameObject HighJumpTutorialPrefab
		{
			get
			{
				return m_HighJumpTutorialPrefab;
			}
		}

		[SerializeField]
		private GameObject m_DuckTutorialPrefab;
		public GameObject DuckTutorialPrefab
		{
			get
			{
				return m_DuckTutorialPrefab;
			}
		}

		[SerializeField]
		private GameObject m_BoostTutorialPrefab;
		public GameObject BoostTutorialPrefab
		{
			get
			{
				return m_BoostTutorialPrefab;
			}
		}

		[SerializeField]
		private GameObject m_MiniGamePrefab;
		public GameObject MiniGamePrefab
		{
			get
			{
				return m_MiniGamePrefab;
			}
		}

		[SerializeField]
		private PhysicsMaterial2D m_DefaultPhysicsMaterial;
		public PhysicsMaterial2D DefaultPhysicsMaterial
		{
			get
			{
				return m_DefaultPhysicsMaterial;
			}
		}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
