/*
 * Invokes a storage user's change callback and does nothing when none is set.
 */
using System.Runtime.CompilerServices;

public static class ResourceStocker
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void NotifyChangedInventoryAPI(StorageUser inventoryAPI)
	{
		inventoryAPI.onChangedCallback?.Invoke();
	}
}
