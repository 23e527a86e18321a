/*
 * Client replay of a sort: it runs the same sort locally and passes the outcome straight to
 * SortResponseMessage's client handler.
 */
using Mirror;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

[System.Serializable]
public class SortInventoryInfo : NetworkActionInfo
{
	public uint machineID;
	public int inventoryIndex;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		bool result = this.SortMachineInventory();

		SortResponseMessage.ClientHandle(new SortResponseMessage(new SortInventoryResponseInfo(base.actionType, base.actionID, base.senderDisplayNameRichText, base.tick, result)));
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool SortMachineInventory()
	{
		// Sorting needs the machine to exist and to afford the power cost. The cost is burned
		// before sorting, charged to the sender's connection if their player is found and to null
		// otherwise, and it stays spent even if sorting throws.
		if (NetworkMapSharedClient.Instance.TryGetMachineForId(this.machineID, out IMachine foundMachine) && IMachine.CheckOperationCost(foundMachine, GameBalance.inventorySortCostinFE)) {
            // simulate machine power on this client
            IMachine.BurnOperationCost(foundMachine, NetworkMapSharedClient.Instance.TryGetPlayerForId(base.senderDisplayNameRichText, out NetworkedPlayer np) ? np.netIdentity.connectionToClient : null, GameBalance.inventorySortCostinFE);
            try
			{
				Inventory machineInv = foundMachine.GetInventory(this.inventoryIndex);
				machineInv.SortAndConsolidate();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
		return false;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return string.Format("{0} from {1} for {2}", this.machineID, this.senderDisplayNameRichText, this.inventoryIndex);
	}
}
