/*
 * Helpers for inclusive random integers and for null checks.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class General
{
    public enum LocCategory
    {
        ItemMenu
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetRandomNumber(int min, int max)
    {
        // The int overload of Range excludes its upper bound, so max + 1 makes max reachable.
        return Random.Range(min, max + 1);
    }

    public static bool IsNull(object obj)
    {
        // Also catches destroyed Unity objects, which compare equal to null through Unity's
        // equality operator.
        return obj == null || (obj is UnityEngine.Object unityObject && unityObject == null);
    }
}
