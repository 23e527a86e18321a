/*
 * Scene singleton that links the player systems, the grid and the GPU instancing managers to the
 * current GameState and GameDefines. ResetGameState starts a fresh state and rebuilds the defines'
 * runtime lookups.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Profiling;

public class GameLogic : MonoBehaviour
{
    public static GameLogic instance;

    public PlayerDigger digger;
    public PlayerQuestSystem questSystem;
    public GridManager gridManager;
    public GPUInstancer.GPUInstancerPrefabManager gpuiPrefabManager;
    public GPUInstancer.GPUInstancerPrefabManager gpuiMapPrefabManager;

    public GameState gameState;
    public GameDefines gameDefines;
    
    public bool showSaveIcon = false;
    
    public void OnEnable()
    {
        // A newer enabled instance wins: the previous instance's whole GameObject is destroyed.
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }

        instance = this;
        gridManager = BuildingManager.instance.gm;
    }

    public void OnDisable()
    {
        instance = null;
    }

    public void ResetGameState()
    {
        gameState = new GameState();
        gameState.version = new GameVersion();
        gameDefines = GameDefines.instance;
        gameDefines.InitRuntimeData();
        WorldGrid.inst.occupiedCells.Clear();
    }
}
