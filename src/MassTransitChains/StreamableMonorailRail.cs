/*
 * Monorail rail visual driven by four spline points. MatchToInstance derives the points from a
 * built cable, RefreshWires places them and toggles the preview stub, and CreateMinPoolSize keeps
 * the Curvy mesh pool stocked. MonorailRailPool sets poolSize and calls CreateMinPoolSize.
 */
using System.Collections;
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Generator;
using FluffyUnderware.Curvy.Generator.Modules;
using UnityEngine;

public partial class StreamableMonorailRail : MonoBehaviour {
    public MeshRenderer previewRailStub;
    public CurvyGenerator curvyGenerator;
    public CreateMesh curvyCreateMesh;
    public CreateGameObject curvyCreateColliders;

    public CurvySpline curvySpline;
    public CurvySplineSegment startPt;
    public CurvySplineSegment controlPtA;
    public CurvySplineSegment controlPtB;
    public CurvySplineSegment endPt;
    public int poolSize = 0;

    // Curvy splines are immediately regenerated when in an enabled state so we will need to create a pool to ensure that collider and mesh updates are not reset while the visuals are being used elsewhere.
    public void OnEnable() {
        CreateMinPoolSize(poolSize);
    }

    public void CreateMinPoolSize(int poolMinSize) {
        // Tops up only when the pool reports fewer than poolMinSize items; a null list counts as
        // empty.
        List<CurvyGenerator> poolCheck = curvyCreateMesh.PoolMesh.Pool.AllItems;
        if(poolCheck == null || poolCheck.Count < poolMinSize) {
            // All poolMinSize objects are held before any is released, so each Allocate hands out
            // a separate object and the release returns them together. With a minimum of 4, four
            // items are allocated and then put back.
            List<object> tempNewObjs = new List<object>(1);
            for(int i=0; i < poolMinSize; ++i) {
                curvyCreateMesh.PoolMesh.Pool.Allocate(out object outObj);
                tempNewObjs.Add(outObj);
            }
            foreach(object tempObj in tempNewObjs) {
                curvyCreateMesh.PoolMesh.Pool.Release(tempObj);
            }
            tempNewObjs.Clear();
        }
    }

    public void MatchToInstance(ref TransitCableInstance cachedInstance) {
        // Each end sits half a grid step upward from its attach point when the cable occupies the
        // up-adjacent space. Otherwise it sits half a step in the down-from-up direction.
        Vector3 startPtEstimate = cachedInstance.ContainsGridSpaceMask(in WorldGrid.DIR_UP_ADJACENT_MASK) ? 
        cachedInstance.attachPointA + WorldGrid.PosFromGridVec(WorldGrid.DIR_UP_ADJACENT_INDEX, 0.5f) :
        cachedInstance.attachPointA + WorldGrid.PosFromGridVec(WorldGrid.DIR_DOWN_FROM_UP_ADJACENT_INDEX, 0.5f);

        // The first handle extends 0.75 along the attach normal from the start. The second extends
        // 0.75 along the cable's forward direction from the end.
        Vector3 control1Estimate = startPtEstimate + cachedInstance.attachNormal * 0.75f;

        // for complex 4-points
        Vector3 endPtEstimate = cachedInstance.ContainsGridSpaceMask(in WorldGrid.DIR_UP_ADJACENT_MASK) ?
        cachedInstance.attachPointB + WorldGrid.PosFromGridVec(WorldGrid.DIR_UP_ADJACENT_INDEX, 0.5f) :
        cachedInstance.attachPointB + WorldGrid.PosFromGridVec(WorldGrid.DIR_DOWN_FROM_UP_ADJACENT_INDEX, 0.5f);

        Vector3 control2Estimate = endPtEstimate + WorldGrid.forwardForRotation[cachedInstance.gridInfo.rotationIndex] * 0.75f;

        // A built rail is passed as a non-hologram, which hides the preview stub.
        RefreshWires(startPtEstimate, control1Estimate, control2Estimate, endPtEstimate, true, false);
    }

    // Internal, complex 4-point
    public void RefreshWires(Vector3 startPos, Vector3 controlA, Vector3 controlB, Vector3 endPos, bool isValid, bool isHologram) {
        previewRailStub.enabled = isHologram;
        
        this.startPt.transform.position = startPos;
        this.controlPtA.transform.position = controlA;
        this.controlPtB.transform.position = controlB;
        this.endPt.transform.position = endPos;
    }

    /// <summary>
    /// Runs as a coroutine, so the top-up happens at the end of the frame.
    /// </summary>
    public IEnumerator WaitAndCleanPoolSize() {
        yield return new WaitForEndOfFrame();
        CreateMinPoolSize(poolSize);
    }
}
