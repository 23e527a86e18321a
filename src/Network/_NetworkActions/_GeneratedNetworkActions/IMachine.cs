/*
 * Base component for machines. While enabled, a machine is registered in the client's machine map
 * under its networkID, and it holds durability, stored power, craft speed and inventories. Static
 * helpers find machines by id, count powered slots, and check or spend stored power; checking and
 * spending are separate calls, so callers check before burning.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public abstract class IMachine : MonoBehaviour, IDurabilityMachine
{
	public uint networkID;
	public float durability = 1f;
	public float storedPower;
	public int craftSpeed = 1;
	public List<Inventory> inventories = new List<Inventory>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnEnable()
	{
		// networkID must be set before enabling, and the indexer replaces any machine already
		// stored under that id.
		NetworkMapSharedClient.Instance.machines[networkID] = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDisable()
	{
		// Removal goes by id alone, so disabling either of two machines that share an id removes
		// whichever one is currently registered.
		NetworkMapSharedClient.Instance.machines.Remove(networkID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IMachine GetFromNetworkID(uint id)
	{
		return NetworkMapSharedClient.Instance.GetMachineForId(id);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int IsWithinMachinePowerability(Vector3 worldPos, List<NetworkInventorySlot> changes)
	{
		int powered = 0;
		for (int i = 0; i < changes.Count; i++)
		{
			// Counts the changes whose power level is above zero; an empty list gives 0.
			if (changes[i].currentPowerLevel > 0)
				powered++;
		}
		return powered;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CheckOperationCost(IMachine machine, float cost)
	{
		// Equal values pass: 5 stored with a cost of 5 returns true.
		return machine.storedPower >= cost;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void BurnOperationCost(IMachine machine, NetworkConnectionToClient sender, float cost)
	{
		// The result is clamped at zero, so 3 stored with a cost of 5 leaves 0 rather than -2.
		machine.storedPower = Mathf.Max(0f, machine.storedPower - cost);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetDurability()
	{
		return durability;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetDurability(float value)
	{
		durability = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Inventory GetInventory(int index)
	{
		// Uses the List indexer, so an index outside 0 to Count-1 throws
		// ArgumentOutOfRangeException.
		return inventories[index];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void BrownOutSequence()
	{
		storedPower = 0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetCraftSpeed()
	{
		return craftSpeed;
	}
}
