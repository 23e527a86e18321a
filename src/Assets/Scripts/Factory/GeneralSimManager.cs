/*
 * Carries player actions between client and server over Mirror, and keeps a list of local sim IDs.
 * A client gives an action a new ID, records it as pending and sends it. The server parses,
 * filters and processes the action, then broadcasts its info to ready clients. Each client then
 * clears the pending entry and, when it is not also the server, queues the info for the
 * simulation. Awake registers both handlers and has to run before any of these messages arrive.
 */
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
    public void Awake()
    {
        NetworkServer.RegisterHandler<GameActionMessage>(OnActionFromClient);
        NetworkClient.RegisterHandler<GameActionInfoMessage>(OnActionInfoFromServer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        framesSinceProgram++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SendMessageToServerFromClient(NetworkAction action)
    {
        // The ID is set before the action is stored and sent, so the server's echoed info carries
        // the same ID that ClearPendingAction matches.
        action.actionID = System.Guid.NewGuid().ToString();
        Player.instance.networkedPlayer.AddPendingAction(action);
        // Channel 0 is Mirror's reliable channel.
        NetworkClient.Send(new GameActionMessage(NetworkAction.SerializeMessagePackToString(action)), 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnActionFromClient(NetworkConnection connection, GameActionMessage message)
    {
        NetworkAction action = NetworkAction.ParseNetworkAction(message.action);
        // A filtered-out action stops here: nothing is processed, recorded or sent back.
        if (!NetworkActionManager.FilterNetworkAction(action))
        {
            return;
        }
        // This cast throws if the connection is not a NetworkConnectionToClient.
        var sender = (NetworkConnectionToClient)connection;
        action.SerializeForHost(sender);
        NetworkActionInfo info = action.GetInfo();
        info.actionID = action.actionID;
        info.actionType = action.actionType;
        // The tick comes from the server's current targetTick at receipt, not from the client.
        info.tick = FactorySimManager.instance.targetTick;
        NetworkActionManager.recentActionTimes.Add(Time.unscaledTime);
        // Info is broadcast only when ProcessOnHost returns true; -1 selects every ready
        // connection.
        if (action.ProcessOnHost(sender))
        {
            SendMessageToClientFromServer(-1, info);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnActionInfoFromServer(GameActionInfoMessage message)
    {
        NetworkActionInfo info = message.actionInfo;
        if (Player.instance != null && Player.instance.networkedPlayer != null)
        {
            Player.instance.networkedPlayer.ClearPendingAction(info.actionID, true);
        }
        // A process that is also the server skips this step. Pure clients queue the info, passing
        // _nextActionTick by ref so that QueueUpActions can move it.
        if (!NetworkServer.active)
        {
            var sim = FactorySimManager.instance;
            sim.machineManager.QueueUpActions(new Queue<NetworkActionInfo>(new[] { info }), sim._actionsToProcess, ref sim._nextActionTick);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReplicateActions(int fromTick, int toTick, int playerIdx, FactorySimManager simManager)
    {
        // fromTick is inclusive and toTick exclusive: 10 to 13 processes ticks 10, 11 and 12, and
        // toTick <= fromTick processes none.
        for (int tick = fromTick; tick < toTick; ++tick)
        {
            simManager.machineManager.ProcessClientActionsForTick(tick, simManager._actionsToProcess);
        }
    }

    public readonly List<StreamableInstance> simIDsToInstancesLocal = new List<StreamableInstance>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int AddSimID()
    {
        // IDs are list indices handed out in order and never reused here; the new slot starts
        // null.
        simIDsToInstancesLocal.Add(null);
        return simIDsToInstancesLocal.Count - 1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveSimID(StreamableInstance instance)
    {
        int simID = simIDsToInstancesLocal.IndexOf(instance);
        if (simID >= 0)
        {
            // The slot is nulled rather than removed, so every later ID keeps its index. An
            // instance not found in the list changes nothing.
            simIDsToInstancesLocal[simID] = null;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SendMessageToClientFromServer(int connectionId, NetworkActionInfo info)
    {
        // A negative ID broadcasts to all ready connections. An ID that is not among the server's
        // connections is dropped without error.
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
