/*
 * Sends the grabbed event when the grabber head's trigger touches an object tagged PlayerBody.
 */
using UnityEngine;

public class GrabberHeadController : MonoBehaviour 
{
	void OnTriggerEnter2D(Collider2D target)
	{
		// Grab hit the player
		if (target.gameObject.tag == "PlayerBody")
		{
			EventManager.SentPlayerGrabbedEvent ();
		}
	}

	public void AnimateGrabberHead (Collider2D target)
	{
	
	}
}
