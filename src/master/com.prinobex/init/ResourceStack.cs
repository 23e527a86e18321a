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
		get { return default; }
	}

	public int count {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return default; }
	}
}

[Serializable]
public struct ResourceStack {
	public int count;
	public int id;
	public int maxStack;
	public int lockedSize;
	public int reservedSize;

	public ResourceStack(int id, int count) : this() {
		this.id = id;
		this.count = count;
		this.maxStack = 0;
	}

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
		get { return default; }
	}

	public bool isFull {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return default; }
	}

	public bool isUnassigned {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return default; }
	}

	public bool isEmpty {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return default; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetTransferAmount(SlotTransferMode mode) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitForStack(int newId, int newCount, bool shouldResize) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitAsEmpty(bool shouldResize) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Recreate(int resId) {
		id = resId;
		count = Math.Max(count, 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ResourceStack CreateSimpleStack(int resId, int stackCount) {
		ResourceStack resourceStack = default;
		return resourceStack;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ResourceStack CreateSimpleStack(ResourceInfo resType, int stackCount) {
		ResourceStack resourceStack = default;
		return resourceStack;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ResourceStack CreateEmptyStack() {
		ResourceStack resourceStack = default;
		return resourceStack;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> MakeResourceStacks(Dictionary<ResourceInfo, int> resourceCounts) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString() { return default; }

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
