/*
 * Picks an energy unit suffix for a magnitude and formats a localized string with arguments.
 */
using System;
using I2.Loc;

public static class Localization
{
	public static readonly string[] energyUnits = { "W", "kW", "MW", "GW", "TW", "PW", "EW" };

	public static string GetEnergyUnitForMagnitude(double magnitude)
	{
		// Truncates and clamps to 0..6, so magnitude 2.7 gives index 2, "MW", and negatives give
		// "W".
		int index = (int)Math.Max(0.0, Math.Min(energyUnits.Length - 1, magnitude));
		return energyUnits[index];
	}

	public static string GetAndFormat(string key, General.LocCategory category, params object[] args)
	{
		return string.Format(Loc.Get(key), args);
	}
}
