/*
 * Keeps the player's persistent data in one singleton and moves it to and from PlayerPrefs. Score
 * fields, tutorial flags and a user ID live in memory. LoadData reads them all, with defaults for
 * missing keys, then calls SaveData so those defaults, including a newly generated user ID, are
 * written back at once. Bools are stored as the ints 1 and 0. Awake must run before LoadData,
 * because LoadData writes into propertyData, which Awake creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveLoadManager : MonoSingleton<SaveLoadManager>
{
	private const int TRUE_INT_VALUE = 1;
	private const int FALSE_INT_VALUE = 0;

	public int topScore;
	public int totalDistanceRan;
	public string userID;

	private bool m_bIsTapJumpTutorialComplete = false;
	public bool IsTapJumpTutorialComplete
	{
		get
		{
			return m_bIsTapJumpTutorialComplete;
		}
		set
		{
			m_bIsTapJumpTutorialComplete = value;
		}
	}

	private bool m_bIsHighJumpTutorialComplete = false;
	public bool IsHighJumpTutorialComplete
	{
		get
		{
			return m_bIsHighJumpTutorialComplete;
		}
		set
		{
			m_bIsHighJumpTutorialComplete = value;
		}
	}

	private bool m_bIsDuckTutorialComplete = false;
	public bool IsDuckTutorialComplete
	{
		get
		{
			return m_bIsDuckTutorialComplete;
		}
		set
		{
			m_bIsDuckTutorialComplete = value;
		}
	}

	private bool m_bIsBoostTutorialComplete = false;
	public bool IsBoostTutorialComplete
	{
		get
		{
			return m_bIsBoostTutorialComplete;
		}
		set
		{
			m_bIsBoostTutorialComplete = value;
		}
	}

	private bool m_bIsMiniGameTutorialComplete = false;
	public bool IsMiniGameTutorialComplete
	{
		get
		{
			return m_bIsMiniGameTutorialComplete;
		}
		set
		{
			m_bIsMiniGameTutorialComplete = value;
		}
	}

	private bool m_bIsEntireTutorialComplete = false;
	public bool IsEntireTutorialComplete
	{
		get
		{
			return m_bIsEntireTutorialComplete;
		}
		set
		{
			m_bIsEntireTutorialComplete = value;
		}
	}

	public Dictionary<string, float> propertyData;

	void Awake()
	{
		propertyData = new Dictionary<string, float>();
		Debug.Log("SaveLoadManager loaded..");
	}

	/// <summary>
	/// Reverses GetIntFromBool; any stored value other than 1 or 0 throws, and since LoadData does
	/// not catch it, loading stops at that key.
	/// </summary>
	private bool GetBoolFromInt(int nIntValue)
	{
		if (nIntValue == TRUE_INT_VALUE)
		{
			return true;
		}
		else if (nIntValue == FALSE_INT_VALUE)
		{
			return false;
		}
		else
		{
			throw( new System.SystemException("Unexpected int value for bool variable " + nIntValue));
		}
	}

	private int GetIntFromBool(bool bValue)
	{
		return ( bValue ? TRUE_INT_VALUE : FALSE_INT_VALUE );
	}

	/// <summary>
	/// Writes every field except propertyData, then PlayerPrefs.Save flushes them to storage.
	/// </summary>
	public void SaveData()
	{
		PlayerPrefs.SetInt("topScore", topScore);
		PlayerPrefs.SetInt("totalDistanceRan", totalDistanceRan);
		PlayerPrefs.SetString("userID", userID);

		PlayerPrefs.SetInt("tut_tap_jump", GetIntFromBool(m_bIsTapJumpTutorialComplete));
		PlayerPrefs.SetInt("tut_high_jump", GetIntFromBool(m_bIsHighJumpTutorialComplete));
		PlayerPrefs.SetInt("tut_duck", GetIntFromBool(m_bIsDuckTutorialComplete));
		PlayerPrefs.SetInt("tut_boost", GetIntFromBool(m_bIsBoostTutorialComplete));
		PlayerPrefs.SetInt("tut_mini_game", GetIntFromBool(m_bIsMiniGameTutorialComplete));
		PlayerPrefs.SetInt("tut_complete", GetIntFromBool(m_bIsEntireTutorialComplete));

		PlayerPrefs.Save();
	}

	public void LoadData()
	{
		topScore = PlayerPrefs.GetInt("topScore", 0);
		totalDistanceRan = PlayerPrefs.GetInt("totalDistanceRan", 0);
		// A new GUID is only the default for a missing key; because LoadData ends with SaveData,
		// the first run stores it and later runs read back the same ID.
		userID = PlayerPrefs.GetString("userID", Guid.NewGuid().ToString());

		m_bIsTapJumpTutorialComplete = GetBoolFromInt(PlayerPrefs.GetInt("tut_tap_jump", FALSE_INT_VALUE));
		m_bIsHighJumpTutorialComplete = GetBoolFromInt(PlayerPrefs.GetInt("tut_high_jump", FALSE_INT_VALUE));
		m_bIsDuckTutorialComplete = GetBoolFromInt(PlayerPrefs.GetInt("tut_duck", FALSE_INT_VALUE));
		m_bIsBoostTutorialComplete = GetBoolFromInt(PlayerPrefs.GetInt("tut_boost", FALSE_INT_VALUE));
		m_bIsMiniGameTutorialComplete = GetBoolFromInt(PlayerPrefs.GetInt("tut_mini_game", FALSE_INT_VALUE));
		m_bIsEntireTutorialComplete = GetBoolFromInt(PlayerPrefs.GetInt("tut_complete", FALSE_INT_VALUE));

		// load property data
		string keys = PlayerPrefs.GetString("propertyDataKeys", string.Empty);
		// The key list is one comma-separated string; RemoveEmptyEntries skips blanks from doubled
		// or trailing commas, and an empty string gives no keys.
		string[] keyList = keys.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
		foreach (string key in keyList) {
			// The prop_ prefix is dropped from the dictionary key but the full key is used for the
			// PlayerPrefs read, and a missing float gives 10; for example, prop_speed is read
			// under that name and stored under speed.
			var keyToStore = (key.Substring(0,5) == "prop_") ? key.Substring(5) : key;
			propertyData[keyToStore] = PlayerPrefs.GetFloat(key, 10f);
		}
		SaveData();
	}
}
