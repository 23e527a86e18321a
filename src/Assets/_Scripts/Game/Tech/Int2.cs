/*
 * Serializable pair of ints, x and y.
 */
using System;

[Serializable]
public struct Int2
{
	public int x;
	public int y;

	public Int2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
