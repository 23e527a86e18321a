/*
 * Inventory stack types. SerializedResourceStack exposes a stored resource and count as read-only.
 * The ResourceStack value struct keeps a resource as an integer id, with 0 meaning none, along
 * with a count and capacity. Static helpers build stacks and merge them into lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class SerializedResourceStack {
	[SerializeField] public ResourceInfo _info;
	[SerializeField] public int _count;
	[SerializeField] public int index;
	public ResourceInfo info {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return _info; }
	}

	public int count {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return _count; }
	}
}

[Serializable]
public struct ResourceStack {
	public static readonly ResourceStack EMPTY;

	public int count;
	public int id;
	public int maxStack;
	public int lockedSize;
	public int reservedSize;
	public int index;
	public PlanterUI.PlanterInventoryIndices inventoryAPI;

	/// <summary>
	/// maxStack stays 0, meaning no capacity: isFull is then false and availableSpace is 0 until a
	/// capacity is set.
	/// </summary>
	public ResourceStack(int id, int count) : this() {
		this.id = id;
		this.count = count;
		this.maxStack = 0;
	}

	/// <summary>
	/// A null info gives an unassigned stack with no capacity.
	/// </summary>
	public ResourceStack(ResourceInfo info, int count) : this() {
		this.id = info == null ? 0 : info.uniqueId;
		this.count = count;
		this.maxStack = info == null ? 0 : info.maxStackCount;
	}

	public ResourceInfo info {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return id == 0 ? null : SaveState.GetResInfoFromId(id); }
	}

	public int availableSpace {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return Math.Max(maxStack - count, 0); }
	}

	public bool isFull {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return maxStack > 0 && count >= maxStack; }
	}

	public bool isUnassigned {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return id == 0; }
	}

	public bool isEmpty {
		// True for no resource or a non-positive count, so an assigned stack can still be empty.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return id == 0 || count <= 0; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetTransferAmount(SlotTransferMode mode) {
		switch (mode) {
			case SlotTransferMode.Single:
				return Math.Min(count, 1);
			case SlotTransferMode.Half:
				return (count + 1) / 2;
			case SlotTransferMode.All:
				return count;
			default:
				return 0;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitForStack(int newId, int newCount, bool shouldResize) {
		id = newId;
		count = newCount;
		if (shouldResize) {
			ResourceInfo newInfo = info;
			maxStack = newInfo == null ? 0 : newInfo.maxStackCount;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitAsEmpty(bool shouldResize) {
		id = 0;
		count = 0;
		if (shouldResize) {
			maxStack = 0;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Recreate(int resId) {
		id = resId;
		count = Math.Max(count, 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ResourceStack CreateSimpleStack(int resId, int stackCount) {
		// Skips resizing, so maxStack is 0, unlike the ResourceInfo overload.
		ResourceStack resourceStack = default;
		resourceStack.InitForStack(resId, stackCount, false);
		return resourceStack;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ResourceStack CreateSimpleStack(ResourceInfo resType, int stackCount) {
		ResourceStack resourceStack = new ResourceStack(resType, stackCount);
		return resourceStack;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ResourceStack CreateEmptyStack() {
		ResourceStack resourceStack = default;
		resourceStack.InitAsEmpty(true);
		return resourceStack;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> MakeResourceStacks(Dictionary<ResourceInfo, int> resourceCounts) {
		List<ResourceStack> ret = new List<ResourceStack>();
		foreach (KeyValuePair<ResourceInfo, int> pair in resourceCounts) {
			ret.Add(CreateSimpleStack(pair.Key, pair.Value));
		}
		return ret;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString() {
		ResourceInfo resInfo = info;
		return (resInfo == null ? "Empty" : resInfo.displayName) + " x" + count;
	}

	public List<int> UsedAsIngredients {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			List<int> ret = new List<int>();
			foreach (SchematicsRecipeData recipe in GameDefines.instance.schematicsRecipeEntries) {
				for (int i = 0; i < recipe.ingTypes.Length; i++) {
					if (recipe.ingTypes[i].uniqueId == id) {
						ret.Add(recipe.outputTypes[0].uniqueId);
						break;
					}
				}
			}
			return ret;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void AddResourceToList(List<ResourceStack> list, ResourceStack resource) {
		// Merges by id into the first match. List indexers return struct copies, so the stack is
		// copied, changed and written back; the entry's maxStack is kept.
		for (int i = 0; i < list.Count; i++) {
			if (list[i].id == resource.id) {
				ResourceStack stack = list[i];
				stack.count += resource.count;
				list[i] = stack;
				return;
			}
		}
		list.Add(resource);
	}
}
