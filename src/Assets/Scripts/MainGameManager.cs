/*
 * Makes sure a persistent FlowManager exists, creating one with the generic level definition if
 * none does; it only logs and never loads a scene itself.
 */
using UnityEngine;

public static class MainGameManager
{
    public static void LoadMenu()
    {
        Debug.Log("[MainGameManager] loading the main menu");
        if (FlowManager.instance == null)
        {
            var flowManager = new GameObject("FlowManager");
            // Marked DontDestroyOnLoad so the manager survives later scene loads.
            Object.DontDestroyOnLoad(flowManager);
            flowManager.AddComponent<FlowManager>().curLevel = Resources.Load<LevelDefinition>("Levels/Generic");
        }
    }
}
