/*
 * A component whose only method, Start, is empty, so it has no run-time effect.
 */
using UnityEngine;

public class PlayerObstacleCollisionController : MonoBehaviour 
{
	void Start () 
	{
	
	}
}
