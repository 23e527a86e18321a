/*
 * Singleton that hands out refresh ids and builds one-byte terminal unlock ids, with the unlock
 * type in the high four bits.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class TechTreeManager : MonoBehaviour
{
	public static TechTreeManager _singleton;

	public byte validId;

	public List<UIMenu> machineTrees = new List<UIMenu>();

	public static TechTreeManager singleton
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_singleton == null)
			{
				_singleton = new GameObject("TechTreeManager").AddComponent<TechTreeManager>();
			}
			return _singleton;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		_singleton = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public byte GetValidIdForRefresh()
	{
		// validId is a byte, so after 255 it wraps to 0 and ids repeat every 256 refreshes.
		validId++;
		return validId;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public byte GetResourceId()
	{
		// Item is 0, so this gives 0; Recipe (1) would give 16.
		return (byte)((byte)TerminalUnlockInfo.TerminalUnlockType.Item << 4);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public byte GetRecipeId()
	{
		return (byte)((byte)TerminalUnlockInfo.TerminalUnlockType.Recipe << 4);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public byte CoreTechId(ResearchCoreDefinition.CoreType type)
	{
		// CoreTech (3) shifted gives 48 and the core type fills the low bits, so type 2 gives 50.
		// Only types 0 to 15 leave the type bits intact.
		return (byte)((byte)TerminalUnlockInfo.TerminalUnlockType.CoreTech << 4 | (int)type);
	}
}
