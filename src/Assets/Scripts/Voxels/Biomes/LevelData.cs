/*
 * Keeps a level's biome list without duplicates and finds a biome by its inner biome object's
 * name.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class LevelData
{
    public List<Biome> biomes = new List<Biome>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddBiome(Biome biome)
    {
        if (!biomes.Contains(biome))
        {
            biomes.Add(biome);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Biome GetBiomeByName(string biomeName)
    {
        foreach (Biome biome in biomes)
        {
            // Null entries and entries without an inner biome are skipped. The first match wins,
            // and null means no match.
            if (biome != null && biome.biome != null && biome.biome.name == biomeName)
            {
                return biome;
            }
        }
        return null;
    }
}
