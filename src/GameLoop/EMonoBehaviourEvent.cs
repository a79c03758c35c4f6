/*
 * Bit flags naming the per-frame update stages an object joins.
 */
using System;

namespace GameLoop
{
    [Flags] 
    public enum EMonoBehaviourEvent
    {
        FixedUpdate = 1,
        Update = 2,
        LateUpdate = 4,
        Max = 5,
    }
}
