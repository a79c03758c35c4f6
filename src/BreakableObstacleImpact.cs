using UnityEngine;

/// <summary>
/// Breakable obstacle impact.
/// </summary>
public class BreakableObstacleImpact : ObstacleImpactBase
{

    /// <summary>
    /// Raises the impact event.
    /// </summary>
    /// <param name="hitObject"></param>
    public override void OnImpact(GameObject hitObject)
    {
        // Let the base run with it.
        base.OnImpact(hitObject);
    }
}
