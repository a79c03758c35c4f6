/*
 * A component with empty Awake and Start; it adds no behaviour.
 */
using UnityEngine;

public class SheepBodyController : MonoBehaviour
{
    void Awake()
    {
    }

    void Start ()
    {
    }
}
