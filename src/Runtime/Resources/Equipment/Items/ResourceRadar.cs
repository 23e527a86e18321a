/*
 * In each active frame it drives the seeker from its ResourceRadarInfo: it waits while the seeker
 * is off or mid-chunk, starts a chunk coroutine while chunks are queued, and otherwise calls Seek.
 */
using UnityEngine;

public class ResourceRadar : Equipment
{
    #region EQUIPMENT_OVERRIDES
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        PlayerOmniseeker seeker = ((ResourceRadarInfo)info).seeker;
        if (!seeker.isOn || seeker.processingChunk)
            return;
        if (seeker.chunksToProcess.Count > 0)
            seeker.StartCoroutine(seeker.ProcessChunk());
        else
            seeker.Seek();
    }
    #endregion
}
