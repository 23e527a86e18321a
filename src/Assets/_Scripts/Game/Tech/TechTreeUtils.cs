/*
 * Extension helpers for the tech tree. One gives a fixed colour per research core type. The other
 * maps a single-bit research tier to the 0 to 15 index used for lists and terminal ids.
 */
using System.Numerics;
using UnityEngine;
using System.Runtime.CompilerServices;

public static class Extension_TechTree{
	/// <summary>
	/// Core types without a branch return the default Color, with all components zero.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Color ToColor(this ResearchCoreDefinition.CoreType coreType)
	{
		var color = new Color();
		if (coreType == ResearchCoreDefinition.CoreType.Green)
		{
			color = ColorExtensions.HexStringToColor("#5aff79");
		}
		if (coreType == ResearchCoreDefinition.CoreType.Lemon)
		{
			color = ColorExtensions.HexStringToColor("#ff701d");
		}
		if (coreType == ResearchCoreDefinition.CoreType.Red)
		{
			color = ColorExtensions.HexStringToColor("#ff2c1d");
		}
		if (coreType == ResearchCoreDefinition.CoreType.Blue)
		{
			color = ColorExtensions.HexStringToColor("#1d88ff");
		}
		if (coreType == ResearchCoreDefinition.CoreType.Magenta)
		{
			color = ColorExtensions.HexStringToColor("#ffffff");
		}
		if (coreType == ResearchCoreDefinition.CoreType.Ultraviolet)
		{
			color = ColorExtensions.HexStringToColor("#0b1fff");
        }

        return color;
    }
    
    /// <summary>
    /// Only single-bit tiers map. NONE, ALL_TIERS and any combination give -1, which callers treat
    /// as having no index.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int ToIndex(this TechTreeState.ResearchTier tier)
    {
        // Tier5 (bit value 32) gives 5.
        var result = tier switch
        {
            TechTreeState.ResearchTier.Tier0 => 0,
            TechTreeState.ResearchTier.Tier1 => 1,
            TechTreeState.ResearchTier.Tier2 => 2,
            TechTreeState.ResearchTier.Tier3 => 3,
            TechTreeState.ResearchTier.Tier4 => 4,
            TechTreeState.ResearchTier.Tier5 => 5,
            TechTreeState.ResearchTier.Tier6 => 6,
            TechTreeState.ResearchTier.Tier7 => 7,
            TechTreeState.ResearchTier.Tier8 => 8,
            TechTreeState.ResearchTier.Tier9 => 9,
            TechTreeState.ResearchTier.Tier10 => 10,
            TechTreeState.ResearchTier.Tier11 => 11,
            TechTreeState.ResearchTier.Tier12 => 12,
            TechTreeState.ResearchTier.Tier13 => 13,
            TechTreeState.ResearchTier.Tier14 => 14,
            TechTreeState.ResearchTier.Tier15 => 15,
            _ => -1,
        };
        return result;
    }
}
