/*
 * Registers with the voxel manager as an occludable object and hands its chunks to the manager.
 * Chunk IDs are mapped once to column indices through the manager's occludableColumns table.
 * ApplyDisableState hides the object while its subscribed cheat is enabled.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

using static Singleton.Global;

using NaughtyAttributes;

public class DeactivateStaticObjects : MonoBehaviour, IVoxelChunkOccludable
{
    public CheatSubscription cheatSubscription = CheatSubscription.Facilities;

    [ReadOnly] public int[] chunkIDsInRange;
    public int[] chunkIndicesInRange;
    public bool convertedToColumnIndices = false;
    public bool currentlyVisible = true;

    public enum CheatSubscription
    {
        Facilities,
        ProductionTerminal,
        Water,
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
    	VoxelManager.instance?.AddOccludable(this);
    	UpdateOcclusion();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateOcclusion()
    {
        // While the cheat is enabled, the visibility check and the conversion are skipped, and the
        // manager is called at once.
        if (!cheatSubscription.IsCheatEnabled())
        {
            if (!currentlyVisible)
            {
                return;
            }
            if (!convertedToColumnIndices)
            {
                ConvertIDsToChunkColumnIndices();
            }
        }
        VoxelManager.instance.ManageOccludedChunks(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ConvertIDsToChunkColumnIndices()
    {
        // The flag is set before the manager check, so with no manager every index stays zero and
        // the conversion does not run again.
        chunkIndicesInRange = new int[chunkIDsInRange.Length];
        convertedToColumnIndices = true;

        VoxelManager voxelManager = VoxelManager.instance;

        if (!voxelManager) return;

        for (int i = 0; i < chunkIDsInRange.Length; ++i)
        {
            int chunkID = chunkIDsInRange[i];
            // An ID missing from the table leaves 0 in its slot.
            if (!voxelManager.occludableColumns.ContainsKey(chunkID)) continue;
            chunkIndicesInRange[i] = voxelManager.occludableColumns[chunkID];

        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyDisableState()
    {
        bool shouldDisable = cheatSubscription.IsCheatEnabled();
        // It only toggles when the state disagrees: an enabled cheat deactivates the object, and a
        // disabled cheat reactivates it.
        if (gameObject.activeSelf == shouldDisable)
        {
            gameObject.SetActive(!shouldDisable);
        }
    }
}
