/*
 * Appends a run of consecutive integers to a list and keeps whatever the list already holds.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class CoreUtils {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void GenerateRange(List<int> list, uint start, int end) {
        // Start is cast to int and both bounds are inclusive: start 2 and end 4 append 2, 3 and 4,
        // and an end below start appends nothing.
        for (int i = (int)start; i <= end; i++) {
            list.Add(i);
        }
    }
}
