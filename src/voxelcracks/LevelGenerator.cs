/*
 * A level generator singleton. Its Awake binds a workspace to the VoxelManager instance, and it
 * keeps a list of voxel actions.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
    public static LevelGenerator _instance;

    public static LevelGenerator Instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("LevelGenerator").AddComponent<LevelGenerator>();
            }
            return _instance;
        }
    }

    public LevelWorkspace workspace;
    public VoxelActionList voxelActions = new VoxelActionList();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _instance = this;
        // Reading VoxelManager.instance here creates a VoxelManager object if none is registered
        // yet, so scene wake order decides which instance the workspace holds.
        workspace = new LevelWorkspace { voxelManager = VoxelManager.instance };
    }
}
