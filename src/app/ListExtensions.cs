/*
 * List helpers for adding an item only when it is absent and for finding the first match; both
 * scan the list linearly.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class ListExtensions
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TryAdd<T>(this List<T> list, T item)
    {
        // Contains uses the element type's default equality and is linear, so building an n-item
        // list this way costs O(n²).
        if (list.Contains(item))
            return false;
        list.Add(item);
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TryGetFirst<T>(this List<T> list, out T item, System.Func<T, bool> predicate)
    {
        int index = list.FindIndex(x => predicate(x));
        item = index >= 0 ? list[index] : default;
        return index >= 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T TryGetFirst<T>(this List<T> list, System.Func<T, bool> predicate)
    {
        // The found flag is dropped, so a miss returns default(T), which looks the same as a match
        // equal to default, such as 0 or null.
        list.TryGetFirst(out T item, predicate);
        return item;
    }
}
