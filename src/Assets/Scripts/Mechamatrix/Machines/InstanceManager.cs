/*
 * Static set of integer instance references; removing an id that is not in the set is silently
 * ignored.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class InstanceManager
{
    public static readonly HashSet<int> instances = new HashSet<int>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RemoveInstance(int instanceReference)
    {
        instances.Remove(instanceReference);
    }
}
