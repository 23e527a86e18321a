/*
 * IndustryMachine holding indexed inventories. GetInventoryForInvIndex returns a reference into
 * the array, or to the shared Inventory.nullInventory when the index is negative or past the end.
 */
using System.Runtime.CompilerServices;

public class ResourceProcessor : IndustryMachine
{
	public IndustryMachine parent;

	public int invNum;

	public Inventory[] inventories = new Inventory[0];

	public Processable processable;

	public int upgradeStage;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref Inventory GetInventoryForInvIndex(int invIndex)
	{
		if (invIndex < 0 || invIndex >= inventories.Length)
		{
			return ref Inventory.nullInventory;
		}
		return ref inventories[invIndex];
	}
}
