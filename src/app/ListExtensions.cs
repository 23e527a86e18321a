using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class ListExtensions
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TryAdd<T>(this List<T> list, T item)
    {
        if (list.Contains(item))
            return false;
        list.Add(item);
        return true;
    }
}
