/*
 * Base for components that react to an impact with a GameObject.
 */
using UnityEngine;

public abstract class ObstacleImpactBase : MonoBehaviour
{
    public virtual void OnImpact(GameObject hitObject)
    {

    }
}
