/*
 * Spawns one collectable at each attach point when the tutorial piece starts, and all of them
 * share one green-matter amount. The collect-message trigger and the BoostEnded game event are
 * forwarded to the tutorial manager. The event subscription made in Awake is removed in OnDestroy.
 */
using UnityEngine;

public class BoostTutorialSetPiece : TutorialSetPiece
{
	[SerializeField]
	private TutorialTrigger m_CollectGreenMessageTrigger;
	
	[SerializeField]
	private GameObject[] m_CollectableAttachPoints;

	private PoolManager	m_PoolManager;
	private StuffFactory m_StuffFactory;

	protected override void Awake()
	{
		base.Awake();
		
		m_CollectGreenMessageTrigger.RegisterCallback(OnCollectGreenMessageTriggerEnter);
		
		m_PoolManager = FindObjectOfType<PoolManager>();
		m_StuffFactory = FindObjectOfType<StuffFactory>();
		EventManager.OnGameEvent += OnGameEvent;
	}
	
	//_____________________________________________________
	protected override void Start()
	{
		base.Start();
		Collectable collectable;
		CollectableStats collectableStats;
		
		// Splits the boost requirement evenly: 10 over 3 points gives about 3.333 each.
		float fTutorialGreenMatter = (float)MonoSingleton<GameManager>.Instance.GameStats.NumCollectablesForBoost / m_CollectableAttachPoints.Length;
		
		// Float rounding can leave the product just under the requirement. The amount is raised in
		// 0.01 steps until the points together reach it.
		while(fTutorialGreenMatter * m_CollectableAttachPoints.Length < MonoSingleton<GameManager>.Instance.GameStats.NumCollectablesForBoost)
		{
			fTutorialGreenMatter += 0.01f;
		}
		
		for(int i = 0; i < m_CollectableAttachPoints.Length; i++)
		{
			collectable = m_PoolManager.GetCollectable();
			// Each point gets a random collectable's stats, with the tutorial amount set on them
			// before spawning.
			collectableStats = m_StuffFactory.GetRandomCollectable();
			collectableStats.TutorialGreenMatter = fTutorialGreenMatter;
			
			collectable.Spawn(collectableStats, null, m_CollectableAttachPoints[i].transform.position, null);
		}
	}
	
	//_____________________________________________________
	protected override void OnDestroy()
	{
		EventManager.OnGameEvent -= OnGameEvent;
		base.OnDestroy();
	}
	//_____________________________________________________
	private void OnGameEvent(EGameEventId eEventId)
	{
		switch(eEventId)
		{
			case EGameEventId.BoostEnded:
			{
				OnBoostComplete();
				break;
			}
		};
	}
	
	//_____________________________________________________
	private void OnBoostComplete()
	{
		MonoSingleton<TutorialManager>.Instance.OnBoostComplete();
	}
	
	//_____________________________________________________
	public void OnCollectGreenMessageTriggerEnter()
	{
		MonoSingleton<TutorialManager>.Instance.OnBoostCollectGreenMessageTriggerEnter();
	}
}
