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
}
