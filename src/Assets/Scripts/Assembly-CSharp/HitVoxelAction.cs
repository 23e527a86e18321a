/*
 * Host-side voxel hit: runs HitVoxel into a fresh dig result, then hands the sender, the info's
 * tick, the change flag and that result to MOLEAction's post-manipulation helper.
 */
using Mirror;
using System.Runtime.CompilerServices;
using System;

[Serializable]
public class HitVoxelAction : NetworkAction
{
    public HitVoxelInfo info;

    public int previousMaterial;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        PlayerDigger.DigResultInfo digResultInfo = default;
        bool madeChanges = this.info.HitVoxel(ref digResultInfo);
        // The helper is called even when nothing changed, with madeChanges false.
        MOLEAction.PostTerrainManipulationHelper(sender, this.info.tick, madeChanges, ref digResultInfo);
        return madeChanges;
    }
}
