/*
 * Singleton of UI style values for locked slots and grid layout; by default locked resources are
 * gray and Grid is both the style and the only entry in stylesThatUseGrid.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class UIPalette : MonoBehaviour
{
	public static UIPalette _main;

	public int lockedSlotSprite;

	public Vector3[] lockedSlotColors;

	public Color lockedResourceSlotColor = Color.gray;

	public GridStyle gridStyle = GridStyle.Grid;

	public List<GridStyle> stylesThatUseGrid = new List<GridStyle> { GridStyle.Grid };

	public static UIPalette main
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_main == null)
			{
				_main = new GameObject("UIPalette").AddComponent<UIPalette>();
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
