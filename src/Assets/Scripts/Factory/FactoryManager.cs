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
    public SimUpdateList[] prodTerminalsMain = NewLists(FactorySimManager.MAIN_PRODUCTION_TERMINAL_LEVELS);
    public SimUpdateList[] bioGelVats = NewLists(FactorySimManager.MAIN_PRODUCTION_TERMINAL_LEVELS);
    public int curMainBioTerms;
    public SimRig simRig = new SimRig();

    public static FactoryManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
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
        return pos.x - instance.transform.position.x;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetChunkIndex(float offset)
    {
        return Mathf.Max(0, Mathf.FloorToInt(offset / FactorySimManager.CHUNK_SIZE));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 GetChunkLowVoxelPos(int chunkIndex)
    {
        return new Vector3(chunkIndex * FactorySimManager.CHUNK_SIZE, 0f, 0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 LocalVoxelToGlobalVoxelPos(Vector3 localPos)
    {
        return transform.position + localPos;
    }
}
