/*
 * Maps each ESceneId to a scene name through a serialized array indexed by the id's value.
 * OnEnable warns when the array is shorter than ESceneId.Max. A lookup with no array or an
 * out-of-range id logs an exception and returns null.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SceneIdStats : ScriptableObject
{
	[SerializeField]
	string[] m_SceneId_LUT;

	void OnEnable()
	{
		if ((m_SceneId_LUT != null) && (m_SceneId_LUT.Length < (int)ESceneId.Max))
		{
			Debug.LogWarning("Not enough scene IDs specified, check the scriptable object!");
		}
	}

	public string GetSceneNameFromId(ESceneId eSceneId)
	{
		if (m_SceneId_LUT == null)
		{
			Debug.LogException( new Exception( "Need to add scene name list to Scriptable object!" ) );
			return null;
		}

		if ((((int)eSceneId) < 0) || (((int)eSceneId) >= m_SceneId_LUT.Length))
		{
			Debug.LogException( new Exception( "trying to access a scene ID that has not been set!" ) );
			return null;
		}

		return m_SceneId_LUT[ (int)eSceneId ];
	}
}
