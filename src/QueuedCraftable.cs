/*
 * A serializable crafting-queue entry made of resource id and quantity lists for what it consumes,
 * what it still has to craft, and its raw or processed output, plus nested prerequisite entries.
 * curIndex selects the current toCraft entry, and the ResourceInfo resolved for it is cached in
 * fields that both serializers skip. Entries are built either for one resource with a quantity or
 * from a list of counts with a main ingredient index, and quantities add up per resource id.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using MessagePack;
using System.Text;

[Serializable, MessagePackObject(true)]
public class QueuedCraftable {

	public List<ResCount> consumed;
	public List<ResCount> toCraft;
	public List<ResCount> output;
	public List<ResCount> processedOutput;
	public int curIndex;
	public int curCount;

	/// <summary>
	/// Cache used by GetResource. Both serializers ignore it, so after loading it starts null and
	/// the resource is looked up again.
	/// </summary>
	[NonSerialized, IgnoreMember] public ResourceInfo _curResourceToCraft;

	/// <summary>
	/// Compared with curIndex in GetResource, and the cache is reused only while the two are equal.
	/// GetResource never updates this field.
	/// </summary>
	[NonSerialized, IgnoreMember] public int _prevIndex;

	/// <summary>
	/// Uses integer keys 0 to 2 in MessagePack array form. Nothing here reads or writes
	/// resourcesUsedCount.
	/// </summary>
	[Serializable, MessagePackObject(false)]
	public struct ResCount {
		[Key(0)]
		public int resType;
		[Key(1)]
		public int quantity;
		[Key(2)]
		public int resourcesUsedCount;
	}

	/// <summary>
	/// Writes a "label: idxqty, " group for each non-empty list and leaves out null or empty lists,
	/// so an empty entry gives "". For example, consumed holding id 5 with quantity 2 gives
	/// "consumed: 5x2, ".
	/// </summary>
	public override string ToString () {
		var sb = new StringBuilder();
		if (consumed != null && consumed.Count > 0) {
			sb.Append("consumed: ");
			foreach (var item in consumed) sb.Append(item.resType + "x" + item.quantity + ", ");
		}
		if (toCraft != null && toCraft.Count > 0) {
			sb.Append("toCraft: ");
			foreach (var item in toCraft) sb.Append(item.resType + "x" + item.quantity + ", ");
		}
		if (output != null && output.Count > 0) {
			sb.Append("output: ");
			foreach (var item in output) sb.Append(item.resType + "x" + item.quantity + ", ");
		}
		if (processedOutput != null && processedOutput.Count > 0) {
			sb.Append("processedOutput: ");
			foreach (var item in processedOutput) sb.Append(item.resType + "x" + item.quantity + ", ");
		}
		return sb.ToString();
	}

	/// <summary>
	/// Adds the quantity to the existing entry for resId in both consumed and toCraft, or appends a
	/// new entry. ResCount is a struct, so each entry is copied out, changed and written back.
	/// </summary>
	public void AddCraftingStep (int resId, int quantity) {
		if (consumed == null) consumed = new List<ResCount>();
		var consumedIndex = consumed.FindIndex(a => a.resType == resId);
		if (consumedIndex != -1) {
			var consumedItem = consumed[consumedIndex];
			consumedItem.quantity += quantity;
			consumed[consumedIndex] = consumedItem;
		}
		else consumed.Add(new ResCount { resType = resId, quantity = quantity });
		if (toCraft == null) toCraft = new List<ResCount>();
		var toCraftIndex = toCraft.FindIndex(a => a.resType == resId);
		if (toCraftIndex != -1) {
			var toCraftItem = toCraft[toCraftIndex];
			toCraftItem.quantity += quantity;
			toCraft[toCraftIndex] = toCraftItem;
		}
		else toCraft.Add(new ResCount { resType = resId, quantity = quantity });
	}

	[IgnoreMember]
	public ResourceInfo resource {
		get { return GetResource(); }
	}

	/// <summary>
	/// Needs toCraft to hold an entry at curIndex whenever the cache is empty or stale.
	/// </summary>
	public ResourceInfo GetResource () {
		return _curResourceToCraft != null && _prevIndex == curIndex ? _curResourceToCraft : (_curResourceToCraft = SaveState.GetResInfoFromId(toCraft[curIndex].resType));
	}

	public List<QueuedCraftable> prerequisites;

	public QueuedCraftable () {
	}

	/// <summary>
	/// Puts the crafted item into toCraft and into either processedOutput or output, depending on
	/// outputProcessed. curIndex stays 0, so GetResource returns the passed resource from the cache
	/// only when prevIndex is 0.
	/// </summary>
	public QueuedCraftable (ResCount[] consumedResources, ResourceInfo resourceToCraft, int quantity, int prevIndex, int count, bool outputProcessed) {
		consumed = consumedResources == null ? new List<ResCount>() : new List<ResCount>(consumedResources);
		toCraft = new List<ResCount> { new ResCount { resType = resourceToCraft.uniqueId, quantity = quantity } };
		output = new List<ResCount>();
		processedOutput = new List<ResCount>();
		(outputProcessed ? processedOutput : output).Add(new ResCount { resType = resourceToCraft.uniqueId, quantity = quantity });
		prerequisites = new List<QueuedCraftable>();
		_curResourceToCraft = resourceToCraft;
		_prevIndex = prevIndex;
		curCount = count;
	}

	/// <summary>
	/// Merges the counts into consumed by id, adding quantities to entries that already exist.
	/// </summary>
	public void PreRemoveCachedResources (ResCount[] resCounts) {
		if (consumed == null) consumed = new List<ResCount>();
		foreach (var resCount in resCounts) {
			var consumedIndex = consumed.FindIndex(a => a.resType == resCount.resType);
			if (consumedIndex != -1) {
				var consumedItem = consumed[consumedIndex];
				consumedItem.quantity += resCount.quantity;
				consumed[consumedIndex] = consumedItem;
			}
			else consumed.Add(resCount);
		}
	}

	/// <summary>
	/// curIndex starts at the first main ingredient index, or 0 when none is given. The other lists
	/// stay null until something fills them.
	/// </summary>
	public QueuedCraftable (ResCount[] resCounts, int[] mainIngIndices) {
		toCraft = new List<ResCount>(resCounts);
		curIndex = mainIngIndices != null && mainIngIndices.Length > 0 ? mainIngIndices[0] : 0;
	}
}
