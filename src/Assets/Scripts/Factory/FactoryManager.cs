/*
 * Factory singleton, created on first access, that owns lists of machines updated together and a
 * reusable pool of inventories. Each SimUpdateList calls SimUpdate on its machines in list order
 * with one time step. The production terminal and bio gel vat groups have one list per level.
 * Inventories are handed out by pool index: requests reuse freed indices before growing the pool,
 * and a returned index gets a fresh inventory and is marked free. Chunk helpers map x offsets to
 * fixed-size chunks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FactoryManager : MonoBehaviour
{
    public class SimUpdateList : List<IUntypedMachineInstance>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SimUpdate(float dt)
        {
            // Count is read on every pass, so a machine appended during the loop is updated in the
            // same pass.
            for (int i = 0; i < Count; ++i)
            {
                this[i].SimUpdate(dt);
            }
        }
    }

    public class SimRig
    {
        public SimUpdateList waterUpdates = new SimUpdateList();
        public SimUpdateList soilMachineUpdates = new SimUpdateList();
        public SimUpdateList transistorAssemblerUpdates = new SimUpdateList();
        public SimUpdateList researchDockingPortUpdates = new SimUpdateList();
        public SimUpdateList add_Erector_Updates = new SimUpdateList();
    }

    public static FactoryManager _instance;
    public SimUpdateList prop_drills = new SimUpdateList();
    public SimUpdateList pickaxes = new SimUpdateList();
    public SimUpdateList conveyor_poles = new SimUpdateList();
    public SimUpdateList splitters = new SimUpdateList();
    public SimUpdateList photoComputers = new SimUpdateList();
    public SimUpdateList _deconstructCubesAppearances = new SimUpdateList();
    /// <summary>
    /// One list per production terminal level, sized by FactorySimManager's level count when the
    /// component is created.
    /// </summary>
    public SimUpdateList[] prodTerminalsMain = NewLists(FactorySimManager.MAIN_PRODUCTION_TERMINAL_LEVELS);
    public SimUpdateList[] bioGelVats = NewLists(FactorySimManager.MAIN_PRODUCTION_TERMINAL_LEVELS);
    public int curMainBioTerms;
    public SimRig simRig = new SimRig();
    /// <summary>
    /// Entries are identified by index. A freed entry stays in place and is tracked in
    /// freeInventoryPoolIndices, so indices stay stable.
    /// </summary>
    public List<Inventory> inventoryPool = new List<Inventory>();
    public List<int> freeInventoryPoolIndices = new List<int>();
    /// <summary>
    /// Starts true and is set true again when ValidateInventoryPool finishes.
    /// </summary>
    public bool retrieveAsyncInventoriesSuccessful = true;
    public PersistentFactoryInfo persistentData = new PersistentFactoryInfo();

    public static FactoryManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                // Unity's null check also catches a destroyed manager, so a new GameObject
                // replaces it.
                _instance = new GameObject("FactoryManager").AddComponent<FactoryManager>();
            }
            return _instance;
        }
    }

    public MachineManager allMachineInstances
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Forwards to the MachineManager singleton; nothing is stored here.
            return MachineManager.instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SimUpdateList[] NewLists(int count)
    {
        var lists = new SimUpdateList[count];
        for (int i = 0; i < count; ++i)
        {
            lists[i] = new SimUpdateList();
        }
        return lists;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float MapVoxelWorldToApproxVoxelFactoryPos(Vector3 pos)
    {
        // Returns only the x offset from the manager's position; manager x 2 and pos x 12 give 10,
        // and y and z are ignored.
        return pos.x - instance.transform.position.x;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetChunkIndex(float offset)
    {
        // Floors the offset over the chunk size, so an offset of 2.5 chunk sizes gives chunk 2 and
        // any negative offset clamps to 0.
        return Mathf.Max(0, Mathf.FloorToInt(offset / FactorySimManager.CHUNK_SIZE));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 GetChunkLowVoxelPos(int chunkIndex)
    {
        // Inverse of GetChunkIndex on x: chunk 2 starts at 2 * CHUNK_SIZE, with y and z zero.
        return new Vector3(chunkIndex * FactorySimManager.CHUNK_SIZE, 0f, 0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 LocalVoxelToGlobalVoxelPos(Vector3 localPos)
    {
        // Adds the manager's world position only; no rotation or scale is applied.
        return transform.position + localPos;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Inventory CreatePoolInventory()
    {
        Inventory inventory = new Inventory();
        // Every pooled inventory passes through InitData before anyone receives it.
        inventory.InitData();
        return inventory;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Inventory GetInventoryForPool(int poolIndex)
    {
        // Grows the pool with fresh inventories up to the requested index, so index 5 on an empty
        // pool creates six.
        while (inventoryPool.Count <= poolIndex)
        {
            inventoryPool.Add(CreatePoolInventory());
        }
        return inventoryPool[poolIndex];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int RequestAdditionalInventoryForCurrentPool()
    {
        // Reuses the most recently freed index first.
        if (freeInventoryPoolIndices.Count > 0)
        {
            int poolIndex = freeInventoryPoolIndices[freeInventoryPoolIndices.Count - 1];
            freeInventoryPoolIndices.RemoveAt(freeInventoryPoolIndices.Count - 1);
            return poolIndex;
        }
        // With no free index, the pool grows by one and the new last index is returned.
        inventoryPool.Add(CreatePoolInventory());
        return inventoryPool.Count - 1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReturnInventoryToInventoryPool(int poolIndex)
    {
        // Out-of-range and already-free indices are ignored, so returning an index twice cannot
        // list it as free twice.
        if (poolIndex < 0 || poolIndex >= inventoryPool.Count || freeInventoryPoolIndices.Contains(poolIndex))
        {
            return;
        }
        // The index gets a freshly initialized inventory before it is marked free, so the next
        // requester starts empty.
        inventoryPool[poolIndex] = CreatePoolInventory();
        freeInventoryPoolIndices.Add(poolIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator ValidateInventoryPool(int firstPoolIndex, int count, int step)
    {
        // Ensures count indices spaced by step; first 2, count 3 and step 4 create any missing
        // among 2, 6 and 10.
        for (int i = 0; i < count; ++i)
        {
            GetInventoryForPool(firstPoolIndex + i * step);
        }
        // Nothing yields before the end, so all work and this flag happen on the first MoveNext.
        retrieveAsyncInventoriesSuccessful = true;
        yield break;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PersistentFactoryInfo GetPersistentData()
    {
        // Returns the live object, so changes made by the caller affect the manager's data.
        return persistentData;
    }
}
