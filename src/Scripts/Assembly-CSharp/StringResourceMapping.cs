/*
 * Singleton holding a sprite dictionary keyed by integer and a replacement flag; main creates a
 * GameObject with the component when none is registered, and Awake makes the scene instance the
 * registered one.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class StringResourceMapping : MonoBehaviour
{
	public static StringResourceMapping _main;

	public Dictionary<int, Sprite> uimgNoProducts = new Dictionary<int, Sprite>();

	public bool replaceBestMaterialWithCompletedInventory;

	public static StringResourceMapping main
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_main == null)
			{
				_main = new GameObject("StringResourceMapping").AddComponent<StringResourceMapping>();
			}
			return _main;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		_main = this;
	}
}
