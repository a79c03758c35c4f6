// The trigger of a tutorial set piece: calls back whoever registered with it when the player runs into it.
using System;
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	private Action m_Callback;

	//_____________________________________________________
	public void RegisterCallback(Action callback)
	{
		m_Callback = callback;
	}

	//_____________________________________________________
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "Player" || col.gameObject.tag == "PlayerBody")
		{
			if (m_Callback != null)
				m_Callback();
		}
	}
}
