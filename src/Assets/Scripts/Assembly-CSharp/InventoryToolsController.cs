/*
 * Sorts and consolidates the storage that was last made active, then fires its change callback so
 * listeners can refresh. shouldUseTools is cleared on every call.
 */
using System.Runtime.CompilerServices;

public class InventoryToolsController
{
	public bool shouldUseTools;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Process()
	{
		shouldUseTools = false;
		if (StorageUser.LastActiveStorageUser != null)
		{
			StorageUser.LastActiveStorageUser.inventory.SortAndConsolidate();
			StorageUser.LastActiveStorageUser.onChangedCallback?.Invoke();
		}
	}
}
