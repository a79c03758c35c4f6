/*
 * Obstacle impact that adds nothing to the base class's OnImpact handling.
 */
using UnityEngine;

public class ImmovableObstacleImpact : ObstacleImpactBase
{
	#region Monobehaviour
	void Start() 
	{
	}
	
	void Update() 
	{
	}
	#endregion

	public override void OnImpact(GameObject hitObject)
	{
		base.OnImpact(hitObject);
    }
}
