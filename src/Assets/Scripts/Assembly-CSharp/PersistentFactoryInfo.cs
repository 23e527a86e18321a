/*
 * Keeps bonus upgrade counts per machine type; a type with no entry has no bonus.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[Serializable]
public class PersistentFactoryInfo
{
	public Dictionary<MachineTypeEnum, int> bonusUpgrades = new Dictionary<MachineTypeEnum, int>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetUpgradeLevel(MachineTypeEnum type, int baseLevel)
	{
		// Adds any bonus to the base level, so base 2 with bonus 1 gives 3; a type with no entry
		// returns the base.
		return bonusUpgrades.TryGetValue(type, out int bonus) ? baseLevel + bonus : baseLevel;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool GetBonusUpgrades(MachineTypeEnum type, int maxLevel)
	{
		// True only for a stored bonus strictly between 0 and maxLevel, such as 1 or 2 when
		// maxLevel is 3.
		return bonusUpgrades.TryGetValue(type, out int bonus) && bonus > 0 && bonus < maxLevel;
	}
}
