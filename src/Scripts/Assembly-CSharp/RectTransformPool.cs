/*
 * Takes a component from the grid's pool, or instantiates the prefab, then parents it to the
 * grid's slot transform (or the grid itself when that is unset), places it and activates it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class RectTransformPool
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T Get<T>(T prefab, BaseResourceGridUI grid, bool autoScale = true, Vector3 position = default, bool worldPositionStays = false) where T : Component
	{
		Transform parent = grid.xfmForSlots != null ? grid.xfmForSlots : grid.transform;
		T item = PoolMonitor.TakeFromPool<T>(grid);
		if (item == null)
		{
			item = Object.Instantiate(prefab, parent, worldPositionStays);
		}
		// Runs for pooled items too, which may sit under another parent; autoScale then resets the
		// local scale to one.
		item.transform.SetParent(parent, worldPositionStays);
		item.transform.localPosition = position;
		if (autoScale)
		{
			item.transform.localScale = Vector3.one;
		}
		item.gameObject.SetActive(true);
		return item;
	}
}
