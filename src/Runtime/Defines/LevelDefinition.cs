/*
 * Asset, created from the Defines menu, that only stores a level's configuration: its scenes,
 * world content, starting inventory and unlocks, and on/off flags. No code here reads or checks
 * these values.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelDefinition", menuName = "Defines/Level Definition", order = 2)]
public class LevelDefinition  : ScriptableObject
{
    public List<string> levelScenes;

    public BiomeDefinition biome;
    public List<VoxelManager.TerrainBox> terrain;
    public List<StreamableData> props;
    public InventoryStartingData startingResources;

    public List<Unlock> startingDiscoveredUnlock;
    public List<Unlock> startingUnlockedUnlocks;

    public bool disableQuests;

    public string sceneName;
    public int sceneIndex;
    public bool useVoxelData;
    public bool levelIsVoxelFactory;
}
