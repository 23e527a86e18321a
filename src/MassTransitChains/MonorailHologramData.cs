/*
 * Hologram preview for a monorail rail. On the first refresh it takes a rail from MonorailRailPool
 * and keeps it, then moves that rail's spline points on each later call until the preview is
 * abandoned.
 */
using UnityEngine;

public class MonorailHologramData : StreamedHologramData {
    public TransitCableDefinition railDef;
    public TransitCableVisuals railPrefab;

    public bool hasMonorailInstance;
    public StreamableMonorailRail currentMonorailInstance;

    // Internal, Simple 2-point
    public void RefreshWires(Vector3 startPt, Vector3 controlA, bool isValid = true){
        if(spawnedInstance == null){
            spawnedInstance = MonorailRailPool.instance.GetMonorailRailInstance();
            currentMonorailInstance = spawnedInstance.GetComponent<StreamableMonorailRail>();
            currentMonorailInstance.previewRailStub.enabled = true;
            hasMonorailInstance = true;
        }
        // The two-point form passes startPt and controlA twice each, so the start and first handle
        // coincide, as do the second handle and the end. The final true marks it as a hologram,
        // which enables the preview stub.
        currentMonorailInstance.RefreshWires(startPt, startPt, controlA, controlA, isValid, true);
    }


    // Internal, complex 4-point
    public void RefreshWires(Vector3 startPt, Vector3 controlA, Vector3 controlB, Vector3 endPt, bool isValid = true) {
        if(spawnedInstance == null){
            spawnedInstance = MonorailRailPool.instance.GetMonorailRailInstance();
            currentMonorailInstance = spawnedInstance.GetComponent<StreamableMonorailRail>();
            currentMonorailInstance.previewRailStub.enabled = true;
            hasMonorailInstance = true;
        }
        currentMonorailInstance.RefreshWires(startPt, controlA, controlB, endPt, isValid, true);
    }

    /// <summary>
    /// The local references are cleared before the base call, so a later RefreshWires fetches a new
    /// pooled rail.
    /// </summary>
    public override void AbandonHologramPreview(bool immediatelyRecycle = false) {
        hasMonorailInstance = false;
        currentMonorailInstance = null;
        spawnedInstance = null;
        base.AbandonHologramPreview(immediatelyRecycle);
    }

    // External
    public void SetAttachPointA(Vector3 pos) {
        // Moves the rail's start segment directly. Before the first RefreshWires there is no rail,
        // and nothing happens.
        if(currentMonorailInstance != null) {
            currentMonorailInstance.startPt.transform.position = pos;
        }
    }

    // External
    public void SetAttachPointB(Vector3 pos) {
        if(currentMonorailInstance != null) {
            currentMonorailInstance.endPt.transform.position = pos;
        }
    }
}
