using System.Collections.Generic;
using Mirror;
using System.Runtime.CompilerServices;
using UnityEngine;

public class GeneralSimManager : MonoBehaviour
{
    public static GeneralSimManager _instance;
    public static int framesSinceProgram;
    public static int playerIndex;
    public int ForceActionOnFrame = -1;

    public static GeneralSimManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("GeneralSimManager").AddComponent<GeneralSimManager>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        framesSinceProgram++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReplicateActions(int fromTick, int toTick, int playerIdx, FactorySimManager simManager)
    {
        for (int tick = fromTick; tick < toTick; ++tick)
        {
            simManager.machineManager.ProcessClientActionsForTick(tick, simManager._actionsToProcess);
        }
    }

    public readonly List<StreamableInstance> simIDsToInstancesLocal = new List<StreamableInstance>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int AddSimID()
    {
        simIDsToInstancesLocal.Add(null);
        return simIDsToInstancesLocal.Count - 1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveSimID(StreamableInstance instance)
    {
        int simID = simIDsToInstancesLocal.IndexOf(instance);
        if (simID >= 0)
        {
            simIDsToInstancesLocal[simID] = null;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SendMessageToClientFromServer(int connectionId, NetworkActionInfo info)
    {
        if (connectionId < 0)
        {
            NetworkServer.SendToReady(new GameActionInfoMessage(info), 0);
        }
        else if (NetworkServer.connections.TryGetValue(connectionId, out NetworkConnectionToClient connection))
        {
            connection.Send(new GameActionInfoMessage(info), 0);
        }
    }
}
