/*
 * Runs the per-update research hand-off for memory trees. After the base update, each non-preview
 * tree holding a core in input slot 0 queues a research entry and starts core construction at its
 * grid minimum. This is limited by a bench limit and a research cap shared across trees. Passive
 * clients outside network mode skip this step. BatchBuildCores takes one core from each referenced
 * tree's input, and outside network mode it also starts construction for places the tech tree
 * hasn't seen.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;

// The list of all memory trees and their info.
public class MemoryTreeMachineList : MachineInstanceList<MemoryTreeInstance, MemoryTreeDefinition>
{
	public float networkBatchTimer;
	public Dictionary<ResearchCoreDefinition.CoreType, int> coreTypeCounts;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ValidatePlace(Vector3Int place, List<MemoryTreeInstance.PendingCore> buildList)
	{
		for (int i = 0; i < buildList.Count; i++)
		{
			if (buildList[i].place == place)
			{
				return false;
			}
		}

		// Rejects a place already in the list, then applies the blueprint-space check.
		return MachineManager.InBlueprintMaxSpace(place, true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdateAll(bool shouldElapseTime, bool isRefresh)
	{
		base.UpdateAll(shouldElapseTime, isRefresh);

		// Passive clients not in network mode stop after the base update and queue no research.
		if (!TimeMaster.networkMode && NetworkMapSharedPassiveClient.passiveClientMode)
		{
			return;
		}

		TechTreeState tree = TechTreeState.instance;
		// Budget shared by every tree in this pass: the cap minus cores already on the bench. A
		// cap of 5 with 3 on the bench lets two trees start, and later trees are skipped.
		int remainingCoresWeCanResearchForNow = NetworkMapSharedPassiveClient.GetResearchCap() - tree.GetNumCoresOnBench(false);
		foreach (MemoryTreeInstance inst in elements)
		{
			if (inst.commonInfo.flags.HasFlag(MachineCommonFlags.UnderPreview)) { continue; }

			var core = inst.GetInputInventory().GetItem(0);
			if (core.count > 0)
			{
				ResearchCoreDefinition info = ResearchCoreDefinition.GetItemInfo(core.id);

				// A core that would bring its bench count to standardCoreVolume is skipped before
				// it spends any budget; whether the core is Tunable selects which bench count is
				// checked.
				if (tree.GetNumCoresOnBench(false, info.coreType == ResearchCoreDefinition.CoreType.Tunable) >= ResearchCoreDefinition.standardCoreVolume)
				{
					continue;
				}
				else if (remainingCoresWeCanResearchForNow <= 0)
				{
					continue;
				}
				else
				{
					remainingCoresWeCanResearchForNow--;
				}

				// The id is drawn and the queue entry added before the build attempt, so the entry
				// is queued even if construction is refused.
				uint nextRandomId = tree.NextRandomId();
				tree.researchCoreQueue.Enqueue((nextRandomId, ResearchCoreDefinition.GetCoreSubTreeBias(core.id)));

				if (!TryBuildTechCoreSync(info.coreType, inst.gridInfo.gridMin, nextRandomId, inst.myDef.techTreeNodeKeys))
				{
					core.count = 0;
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void BatchBuildCores(MemoryTreeInstance.PendingCore[] cores)
	{
		if (cores == null)
		{
			return;
		}

		// Outside network mode the core is both consumed and its construction started here; in
		// network mode only the input core is consumed.
		if (!TimeMaster.networkMode)
		{
			TechTreeState tree = TechTreeState.instance;

			for (int i = 0; i < cores.Length; ++i)
			{
				ref var core = ref cores[i];

				// memoryTreeId 0 means no source tree, so no core is taken but construction can
				// still start.
				if (core.memoryTreeId != 0)
				{
					if (MachineManager.instance.GetGenericRefFromId(core.memoryTreeId, out GenericMachineInstanceRef memTreeRef))
					{
						ref MemoryTreeInstance inst = ref memTreeRef.GetTyped<MemoryTreeInstance>();
						if (inst.commonInfo.flags.HasFlag(MachineCommonFlags.UnderPreview)) { continue; }

						ref Inventory inv = ref inst.GetInputInventory();
						// A tree under preview or with an empty input makes the loop skip this
						// core entirely, including construction.
						if (inv.GetItem(0).count == 0) { continue; }
						inv.AddOrRemoveResourcesFromStack(0, -1);
					}
				}

				// A place already in buildableCores is not started twice.
				if (!tree.buildableCores.ContainsKey(core.place))
				{
					tree.InitiateCoreConstruction(core.type, core.place, new NetworkInstanceId(core.machineId), core.coreType);
				}
			}
		}
		else
		{
			TechTreeState tree = TechTreeState.instance;

			for (int i = 0; i < cores.Length; ++i)
			{
				ref var core = ref cores[i];

				if (core.memoryTreeId != 0)
				{
					if (MachineManager.instance.GetGenericRefFromId(core.memoryTreeId, out GenericMachineInstanceRef memTreeRef))
					{
						ref MemoryTreeInstance inst = ref memTreeRef.GetTyped<MemoryTreeInstance>();
						if (inst.commonInfo.flags.HasFlag(MachineCommonFlags.UnderPreview)) { continue; }

						ref Inventory inv = ref inst.GetInputInventory();
						if (inv.GetItem(0).count == 0) { continue; }
						inv.AddOrRemoveResourcesFromStack(0, -1);
					}
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryBuildTechCoreSync(ResearchCoreDefinition.CoreType type, Vector3Int place, uint machineId, int[] techTreeNodeKeys)
	{
		TechTreeState tree = TechTreeState.instance;
		// Refuses a place that is occupied or outside the blueprint max space; the core type's
		// enum value is passed as the int core type.
		if (tree.buildableCores.ContainsKey(place) || !MachineManager.InBlueprintMaxSpace(place, true))
		{
			return false;
		}
		tree.InitiateCoreConstruction(type, place, new NetworkInstanceId(machineId), (int)type);
		return true;
	}
}
