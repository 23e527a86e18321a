/*
 * Packs a plant state into the top byte and a resource id into the low 24 bits. State 2 with id 5
 * gives 33554437, and ids above 16777215 lose their upper bits.
 */
using System.Runtime.CompilerServices;

public static class PlantData
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int pack(PlantState state, int resId)
    {
        return ((int)state << 24) | (resId & 0xFFFFFF);
    }
}
