/*
 * Serializable payload that carries an item id, its durability and its power grid number.
 */
using System;

[Serializable]
public struct ItemStateUpdateInfo
{
	public int itemID;
	public float durability;
	public int powerGrid;

	public ItemStateUpdateInfo(int itemID, float durability, int powerGrid)
	{
		this.itemID = itemID;
		this.durability = durability;
		this.powerGrid = powerGrid;
	}
}
