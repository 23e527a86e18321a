/*
 * Maps a hologram material type to a material instance index through a lookup table.
 */
using System.Runtime.CompilerServices;

public static class HologramMaterialTypeExtensions
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetMaterialInstanceIdx(this StreamedHologramData.MaterialType materialType)
    {
        int index = (int)materialType;
        var table = HighVoltageCableDefinition.c_hologramMaterialToMaterialInstanceIdx;
        // Values past the end of the table fall back to the raw enum value; for example, 5 with a
        // three-entry table returns 5.
        return index < table.Length ? table[index] : index;
    }
}
