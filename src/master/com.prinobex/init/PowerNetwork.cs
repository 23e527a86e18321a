/*
 * A serializable power network record: network parameters and conduit ids, a static list of
 * networks, and a formatter that shows power in kW.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PowerNetwork {
	public const float kwPerUnit = 1f;

	public static List<PowerNetwork> networks = new List<PowerNetwork>();

	public int id;
	public float maxSplitterScale;
	public int queryArea;
	public float splitterMovePct;
	public float splitterScalePct;
	public float splitterRingRot;
	public float storedPower;
	public float batteryCapacity;
	public float outputPower;
	public List<int> conduits = new List<int>();

	public struct UsageBreakdownEntry {
		public int machine;
		public float power;

		/// <summary>
		/// A machine value of 0 marks an empty entry.
		/// </summary>
		public bool HasValue => machine != 0;
	}

	public static string FormatPower(float power) {
		// Uses G5 with the invariant culture, so 1234.567 becomes "1234.6 kW" in any locale.
		return (power * kwPerUnit).ToString("G5", System.Globalization.CultureInfo.InvariantCulture) + " kW";
	}
}
