/*
 * Holds per-index break levels; BreakFullRange marks one index fully broken and ignores its other
 * arguments.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class DestructibleController : MonoBehaviour
{
    public BreakLevel[] breakLevels;
    public bool _isDestroying;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BreakFullRange(int index, BreakLevel breakLevel, float radius, float force, Vector3 center)
    {
        breakLevels[index] = BreakLevel.Full;
    }
}
