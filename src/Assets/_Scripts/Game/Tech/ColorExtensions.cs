/*
 * Parses hex colors such as "#FF8000" or "FF800080" into a Color.
 */
using System;
using UnityEngine;

public static class ColorExtensions
{
	public static Color HexStringToColor(string hex)
	{
		string digits = hex.TrimStart('#');
		float r = Convert.ToByte(digits.Substring(0, 2), 16) / 255f;
		float g = Convert.ToByte(digits.Substring(2, 2), 16) / 255f;
		float b = Convert.ToByte(digits.Substring(4, 2), 16) / 255f;
		// Eight digits set alpha (80 gives about 0.5), otherwise alpha is 1. Fewer than six digits
		// throw from Substring.
		float a = digits.Length >= 8 ? Convert.ToByte(digits.Substring(6, 2), 16) / 255f : 1f;
		return new Color(r, g, b, a);
	}
}
