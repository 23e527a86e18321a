/*
 * Curvy spline mesh for one built monorail cable. Init caches the generator components and spline
 * segments on first use, then places the four control points from the cable instance.
 * MonorailTrackMeshManager calls Init when it hands out a mesh. InitColliderAction lets a collider
 * object trigger the same setup.
 */
using System;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Generator;
using FluffyUnderware.Curvy.Generator.Modules;
using FluffyUnderware.DevTools;
using UnityEngine;

public class MonorailTrackMesh : MonoBehaviour {
    /// <summary>
    /// Set by Hide and Unhide alongside the active state.
    /// </summary>
    public bool wasVisible;

    public CurvyGenerator curvyGenerator;
    public PrefabPool curvyPrefabPool;
    public CreateMesh curvyCreateMesh;
    public CreateGameObject curvyCreateColliders;

    public CurvySpline curvySpline;
    public CurvySplineSegment startPt;
    public CurvySplineSegment controlPtA;
    public CurvySplineSegment controlPtB;
    public CurvySplineSegment endPt;

    public Material hologramRailMaterial;
    public Material hologramInvalidRailMaterial;
    public Material hologramEraseRailMaterial;

    public Material buildRailMaterial;

    public MeshRenderer previewRailStub;

    public GenericMachineInstanceRefComponent machineRefComponent;
    public GenericMachineInstanceRef instanceRef;
    public Action<GameObject> initAction;

    // External, Instancing Version
    public void RefreshWires(in Vector3 startPt, in Vector3 controlA, in Vector3 controlB, in Vector3 endPt, bool isValid = true) {
        // Point order is start, first handle, second handle, end. Nothing is moved when there is
        // no spline.
        if(curvySpline != null) {
            curvySpline.SetControlPoint(0, startPt);
            curvySpline.SetControlPoint(1, controlA);
            curvySpline.SetControlPoint(2, controlB);
            curvySpline.SetControlPoint(3, endPt);
        }
    }

    public void Hide() {
        wasVisible = false;
        gameObject.SetActive(false);
    }

    public void Unhide() {
        wasVisible = true;
        gameObject.SetActive(true);
    }

    public void InitColliderAction(GameObject colliderObj) {
        // Resolves the cable that owns the collider object by its instance id; if nothing matches,
        // nothing is initialised.
        if(WorldGrid.inst.TryGetGenericMachineMatchingObject(colliderObj.GetInstanceID(), out instanceRef)) {
            ref TransitCableInstance inst = ref instanceRef.GetTyped<TransitCableInstance>();
            Init(ref inst);
        }
    }

    // Docs: https://fluffyunderware.com/curvy/docs/scripting/
    public void Init(ref TransitCableInstance inst) {
        // Each component is fetched once and cached after that.
        if(curvyGenerator == null) {
            curvyGenerator = GetComponent<CurvyGenerator>();
        }
        if(machineRefComponent == null) {
            machineRefComponent = GetComponent<GenericMachineInstanceRefComponent>();
        }
        if(curvyPrefabPool == null) {
            curvyPrefabPool = GetComponent<PrefabPool>();
        }
        // The first time CreateMesh is cached, the segments are cached too and the two handles are
        // offset relative to their neighbours; curvySpline must already be assigned at that point.
        // The final placement below overwrites these offsets whenever curvySpline is set.
        if(curvyCreateMesh == null) {
            curvyCreateMesh = GetComponent<CreateMesh>();
            startPt = curvySpline.GetSegment(0);
            curvySpline.SetControlPointRelative(1, new Vector3(0f, 1f, 0.1f));
            curvySpline.SetControlPointRelative(2, new Vector3(0f, 1f, -0.1f));
            controlPtA = curvySpline.GetSegment(1);
            controlPtB = curvySpline.GetSegment(2);
            endPt = curvySpline.GetSegment(3);
        }
        if(curvyCreateColliders == null) {
            curvyCreateColliders = GetComponent<CreateGameObject>();
            previewRailStub.enabled = true;
        }
        if(curvySpline != null) {
            // Final placement comes from the instance: attachPointA, controlPointA, controlPointB,
            // then attachPointB.
            curvySpline.SetControlPoint(0, inst.attachPointA);
            curvySpline.SetControlPoint(1, inst.controlPointA);
            curvySpline.SetControlPoint(2, inst.controlPointB);
            curvySpline.SetControlPoint(3, inst.attachPointB);
        }
    }
}
