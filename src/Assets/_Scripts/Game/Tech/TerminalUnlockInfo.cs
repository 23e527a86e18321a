/*
 * Serializable description of one terminal unlock: its type, id, container type and item.
 */
using System;

[Serializable]
public struct TerminalUnlockInfo
{
	public enum TerminalUnlockType : byte
	{
		Item,
		Recipe,
		TechTier,
		CoreTech
	}

	public TerminalUnlockType type;
	public byte id;
	public ContainerType itemType;
	public int originalItem;
}
