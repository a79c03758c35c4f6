/*
 * Tracks distance for the current race and across races, and drives the high-score marker and
 * celebration. Start caches a SlipManager from the same object and copies the best and total
 * distances from SaveLoadManager, so SaveLoadManager's loaded values must be in place by then.
 * During a race, AddRaceDistance accumulates distance and fires the celebration once when the
 * saved best is passed. OnGameOver folds the race into the totals and copies them back to
 * SaveLoadManager, which still has to call SaveData to persist them.
 */
using UnityEngine;

public class ScoreManager : MonoSingleton<ScoreManager>
{
	[SerializeField]
	ParticleSystem m_HighScoreLine;

	[SerializeField]
	ParticleSystem m_NewHighScoreBurst;

	[SerializeField]
	string m_ParticleSortingLayer;

	SlipManager m_Slip;

	float m_fCurrentRaceDistance = 0.0f;

	float m_fTotalDistanceRan = 0.0f;
	float m_fHighestDistanceRan = 0.0f;

	int m_nNumCollectablesCollected = 0;
	int m_nNumBoostsUsed = 0;

	float m_fPreviousRaceDistance = 0.0f;

	bool m_bHighScoreAchieved = false;

	public float CurrentRaceDistance
	{
		get { return m_fCurrentRaceDistance; }
	}

	public float TotalDistanceRan
	{
		get { return m_fTotalDistanceRan; }
	}

	public float HighestDistanceRan
	{
		get { return m_fHighestDistanceRan; }
	}

	public int NumCollectablesCollected
	{
		get { return m_nNumCollectablesCollected; }
	}

	public int NumBoostsUsed
	{
		get { return m_nNumBoostsUsed; }
	}

	public float PreviousRaceDistance
	{
		get { return m_fPreviousRaceDistance; }
	}

	void Start()
	{
		m_Slip = GetComponent<SlipManager>();
		Load();
		if(m_HighScoreLine != null)
		{
			m_HighScoreLine.gameObject.SetActive(false);
		}
	}

	public void AddBoost()
	{
		++m_nNumBoostsUsed;
	}

	public void SetRaceStart(Vector3 startPosition)
	{
		if(m_HighScoreLine == null)
		{
			return;
		}
		m_HighScoreLine.gameObject.SetActive(false);
		// A best of 0 means no earlier record, so no line is shown; otherwise the line sits the
		// best distance ahead of the start, so start x 5 and best 120 put it at x 125, with z
		// fixed at -2.
		if(m_fHighestDistanceRan != 0)
		{
			m_HighScoreLine.transform.position = new Vector3(startPosition.x + m_fHighestDistanceRan, m_HighScoreLine.transform.position.y, -2);
			m_HighScoreLine.gameObject.SetActive(true);
			m_HighScoreLine.transform.GetComponentInChildren<LineRenderer>().GetComponent<Renderer>().sortingLayerName = m_ParticleSortingLayer;
			//set line burst to above background so it isn't hidden
			m_HighScoreLine.transform.GetComponentInChildren<LineRenderer>().GetComponent<Renderer>().sortingOrder = 20;
			m_HighScoreLine.GetComponent<Renderer>().sortingLayerName = m_ParticleSortingLayer;
		}
	}

	public void ParticleBurst()
	{
		m_NewHighScoreBurst.GetComponent<Renderer>().sortingLayerName = m_ParticleSortingLayer;
		m_NewHighScoreBurst.transform.position = GameManager.Instance.Player.transform.position;
		m_NewHighScoreBurst.Emit(40);
	}

	public void AddRaceDistance(float fDistanceToAdd)
	{
		m_fCurrentRaceDistance += fDistanceToAdd;
		GUIManager.Instance.HandlerInGame.Score.SetDistance((int)m_fCurrentRaceDistance);

		// m_bHighScoreAchieved limits this to once per race, and the check needs both a
		// SlipManager and a nonzero best; with a best of 120, reaching 120.5 fires it and 119.9
		// does not.
		if(m_Slip != null && m_bHighScoreAchieved == false)
		{
			if(m_fCurrentRaceDistance > m_fHighestDistanceRan && m_fHighestDistanceRan != 0.0f)
			{
				m_bHighScoreAchieved = true;
				ParticleBurst();
				m_Slip.Play();
			}
		}
	}

	public void OnGameOver()
	{
		if(m_HighScoreLine != null)
		{
			m_HighScoreLine.gameObject.SetActive(false);
		}
		AnalyticsManager.Instance.LogEvent( "ScoreEvent", "DistanceRun", SaveLoadManager.Instance.userID, m_fCurrentRaceDistance );
		m_fPreviousRaceDistance = m_fCurrentRaceDistance;
		m_fHighestDistanceRan = Mathf.Max(m_fCurrentRaceDistance, m_fHighestDistanceRan);
		m_fTotalDistanceRan += m_fCurrentRaceDistance;
		Save();
		UpdateAchievements();
		UpdateAnalytics();
		// The reset comes only after UpdateAnalytics, which logs this race's distance.
		m_fCurrentRaceDistance = 0.0f;

		m_bHighScoreAchieved = false;
	}

	public void OnGameRestart()
	{
		m_fCurrentRaceDistance = 0.0f;

		m_bHighScoreAchieved = false;

		if(m_HighScoreLine != null)
		{
			m_HighScoreLine.gameObject.SetActive(false);
		}
	}

	void Load()
	{
		m_fHighestDistanceRan = SaveLoadManager.Instance.topScore;
		m_fTotalDistanceRan = SaveLoadManager.Instance.totalDistanceRan;
	}

	/// <summary>
	/// Both values are truncated to int, so 120.9 becomes 120, and this only sets SaveLoadManager's
	/// fields.
	/// </summary>
	void Save()
	{
		SaveLoadManager.Instance.topScore = (int)m_fHighestDistanceRan;
		SaveLoadManager.Instance.totalDistanceRan = (int)m_fTotalDistanceRan;
	}

	private void UpdateAchievements()
	{
	}

	private void UpdateAnalytics()
	{
		AnalyticsManager.Instance.LogEvent( "GameProcess", "Score", "Distance Ran", m_fCurrentRaceDistance );
	}
}
