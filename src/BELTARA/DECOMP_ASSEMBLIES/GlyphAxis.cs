/*
 * Serializable pairing of a Rewired axis id and pole with a name.
 */
using System;
using Rewired;

[Serializable]
public struct GlyphAxis
{
	public int id;

	public Pole pole;

	public string name;
}
