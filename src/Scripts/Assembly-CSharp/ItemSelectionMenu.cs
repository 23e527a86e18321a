/*
 * Menu page singleton: Awake registers the scene instance, and main creates one on a new
 * GameObject when none is registered.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ItemSelectionMenu : BaseRecipeFitler
{
	public static ItemSelectionMenu _main;

	public static ItemSelectionMenu main
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_main == null)
			{
				_main = new GameObject("ItemSelectionMenu").AddComponent<ItemSelectionMenu>();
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
