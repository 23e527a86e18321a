/*
 * Per-grid pools of inactive components. ReturnToPool deactivates an item and adds it to its
 * grid's list, creating the list on first use; TakeFromPool scans from the end for an item of the
 * requested type.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class PoolMonitor
{
	public static readonly Dictionary<BaseResourceGridUI, List<Component>> pools = new Dictionary<BaseResourceGridUI, List<Component>>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ReturnToPool(Component item, BaseResourceGridUI grid)
	{
		if (item == null)
		{
			return;
		}
		if (!pools.TryGetValue(grid, out var pool))
		{
			pool = new List<Component>();
			pools[grid] = pool;
		}
		item.gameObject.SetActive(false);
		pool.Add(item);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T TakeFromPool<T>(BaseResourceGridUI grid) where T : Component
	{
		if (!pools.TryGetValue(grid, out var pool))
		{
			return null;
		}
		for (int i = pool.Count - 1; i >= 0; i--)
		{
			if (pool[i] is T typed)
			{
				pool.RemoveAt(i);
				// A matching entry is removed even when Unity reports it destroyed, so dead items
				// are dropped while the scan goes on.
				if (typed != null)
				{
					return typed;
				}
			}
		}
		// No pool for the grid, or no live match in it, gives null.
		return null;
	}
}
