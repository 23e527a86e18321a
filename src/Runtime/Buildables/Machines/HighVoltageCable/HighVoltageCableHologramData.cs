/*
 * Hologram for a cable being placed or previewed. It keeps the start and end splitter transforms,
 * works out the endpoint positions and directions, and shapes the spline knots of a pooled
 * StreamableHighVoltageCable. The builder drives it through SetAttachPointA and SetAttachPointB,
 * while SyncHologramTransform goes through SyncHologram. Both paths end in the seven-argument
 * RefreshWires, and UpdateSplinePositions then moves the splitters. rootParent is moved to the
 * world origin, unrotated, before each set of transforms. AbandonHologramPreview and
 * RecycleCableInstance hand the cable instance back to its pool.
 */
using System;
using System.Runtime.CompilerServices;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Rendering;


public class HighVoltageCableHologramData : StreamedHologramData
{
    public HighVoltageCableDefinition         cableDef;
    public HighVoltageCableVisuals            cablePrefab;
    
    /// <summary>
    /// Set by RefreshWires and ActivateCableInstance and cleared by RecycleCableInstance.
    /// UpdateSplinePositions checks it before updating the cable.
    /// </summary>
    public bool                               hasCableInstance;
    /// <summary>
    /// Obtained from HighVoltageCablePool in ActivateCableInstance.
    /// </summary>
    public StreamableHighVoltageCable         currentCableInstance;
    
    public Vector3                            endSplitterPos;
    public Matrix4x4                          endSplitterTRSMatrix;

    /// <summary>
    /// Endpoint positions and directions in world space, which UpdateSplinePositions applies to the
    /// splitters.
    /// </summary>
    public Vector3                            outStartPos;
    public Vector3                            outEndPos;
    public Vector3                            outStartDir;
    public Vector3                            outEndDir;
    /// <summary>
    /// Passed as the end control point by the short RefreshWires overload and as the starting value
    /// in SyncHologram.
    /// </summary>
    public Vector3                            controlB;
    public bool                               syncPositionEveryFrame;
    /// <summary>
    /// Chooses the Deconstruct or the Preview material index when the preview is abandoned.
    /// </summary>
    public bool                               isDeleted;
    /// <summary>
    /// Assigned to the cable as its material override; RefreshWires sets the world-space float on
    /// it to 0.
    /// </summary>
    public Material                           updatedCableOverride;
    public HologramAttributeArrays            attributeArrays = new HologramAttributeArrays();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshWires(Vector3 startPt, Vector3 controlA, bool hasStartSplitter, MaterialType matType=StreamedHologramData.MaterialType.Deconstruct)
    {
        Vector3 outPos, outControl;
        cableDef.maxAngleBetweenConnections.ClosestPointDir(controlA, -controlA, startPt, -controlA*StreamableHighVoltageCable.BEZIER_CONSTANT_SMALL, out outPos, out outControl);
        RefreshWires(startPt, outPos, outControl, this.controlB, hasStartSplitter, false, matType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshWires(Vector3 startPt, Vector3 controlA, Vector3 controlB, Vector3 endPt, bool hasStartSplitter, bool hasEndSplitter, StreamedHologramData.MaterialType materialType)
    {
        Quaternion targetRotationA;
        Quaternion targetRotationB;
        Vector3 controlAEnd;
        Vector3 controlBEnd;
        // Puts the root at the origin, unrotated, so the transforms below start from a fixed
        // frame.
        rootParent.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        startPt.ClosestPointDir(controlA, controlB, endPt, controlB, out outStartPos , out controlAEnd, out outEndPos, out controlBEnd);
        // Both end rotations are limited to the definition's angle from identity before they
        // become knot rotations.
        Quaternion.LookRotation(controlAEnd.normalized).ClosestRotationTo(Quaternion.identity, cableDef.maxAngleBetweenConnections, out targetRotationA);
        Quaternion.LookRotation(controlBEnd.normalized).ClosestRotationTo(Quaternion.identity, cableDef.maxAngleBetweenConnections, out targetRotationB);
        this.outStartPos = rootParent.transform.TransformPoint(outStartPos);     
        this.outEndPos   = rootParent.transform.TransformPoint(outEndPos);     
        
        rootParent.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        this.outStartDir = rootParent.transform.TransformDirection(targetRotationA * Vector3.forward);
        this.outEndDir   = rootParent.transform.TransformDirection(targetRotationB * Vector3.forward);
        
        hasCableInstance = true;

        // Only the four listed material types set up the hologram; any other value skips
        // SetupHoloBasedOnInfoBegin.
        switch (materialType)
        {
            case MaterialType.Preview:
                SetupHoloBasedOnInfoBegin(rootParent, MaterialType.Preview);
        
                break;
            case MaterialType.Block24:
                SetupHoloBasedOnInfoBegin(rootParent, MaterialType.Block24);
        
                break;
            case MaterialType.Invalid:
                SetupHoloBasedOnInfoBegin(rootParent, MaterialType.Invalid);
        
                break;
            case MaterialType.Deconstruct:
                SetupHoloBasedOnInfoBegin(rootParent, MaterialType.Deconstruct);
        
                break;
        }

        // Without a cable instance, the positions and directions above are still updated, but no
        // knots are written.
        if (currentCableInstance == null)
        {
            Debug.LogWarning("attach count must either: be at least 2 for spline knots, or...\ncount must be 1 when SplineControlFlags#SplineControlFlags_00000001 is not set.");
            return;
        }

        // One attach position for the end, plus one in front of it when there is a start splitter.
        // The end knot always goes in the last entry.
        Array.Resize(ref currentCableInstance.attachPositions, hasStartSplitter ? 2 : 1);
        if(hasStartSplitter)
        {
            var firstKnot = currentCableInstance.attachPositions[0].knot;
            firstKnot.Position = controlA;
            firstKnot.Rotation = targetRotationA;
            firstKnot.TangentIn  = new float3(  controlA*0.334f);
            firstKnot.TangentOut = new float3( -controlAEnd*0.334f);
            firstKnot.Bitangent  = new float3(0, 1, 0);

            currentCableInstance.attachPositions[0].knot                = firstKnot;
            currentCableInstance.attachPositions[0].twistDirection      = TwistDirection.Default;
            currentCableInstance.attachPositions[0].twistRotation       = 0;
            currentCableInstance.attachPositions[0].twistCompletions    = 0;
        }
        // Each knot is edited as a local copy and written back into the array.
        var lastKnot = currentCableInstance.attachPositions[^1].knot;
        lastKnot.Position = controlB;
        lastKnot.Rotation = targetRotationB;
        
        lastKnot.TangentIn  = new float3(  controlBEnd*0.334f);
        lastKnot.TangentOut = new float3( -controlB*0.334f);
        
        lastKnot.Bitangent  = new float3(0, 1, 0);
        
        currentCableInstance.attachPositions[^1].knot               = lastKnot;
        currentCableInstance.attachPositions[^1].twistDirection     = TwistDirection.Default;
        currentCableInstance.attachPositions[^1].twistRotation      = 0;
        currentCableInstance.attachPositions[^1].twistCompletions   = 0;

        currentCableInstance.matOverride.value               = updatedCableOverride;
        currentCableInstance.matOverride.overrideState       = true;
        // The material type's integer value indexes the prefab's defaultCableMaterials, so that
        // array needs an entry for every type used.
        currentCableInstance.cableMaterial.value             = cablePrefab.defaultCableMaterials[(int)materialType];
        currentCableInstance.cableMaterial.overrideState     = true;
        updatedCableOverride.SetFloat(FlatWsBufId._WorldSpace_ID, 0f);

        currentCableInstance.VisualUpdate();
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetTransform(in Vector3 position, in Quaternion rotation, bool smoothHologramFollow=false)
    {
        // The position and rotation arguments are not used; the splitters move to the stored out
        // positions instead.
        UpdateSplinePositions();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SyncHologramTransform(bool smoothTransition=false, bool updateTransform=true)
    {
        // The second argument is the offset from the start splitter to the end splitter, not an
        // absolute point.
        SyncHologram(startSplitterPos, endSplitterPos-startSplitterPos, false, true);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SyncHologram(Vector3 startPosition, Vector3 endPosition, bool hasStartSplitter, bool hasEndSplitter)
    {
        rootParent.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        endPosition.ClosestPointDir(startPosition, Vector3.zero, startPosition, Vector3.zero, out Vector3 outStart, out Vector3 outControlA, out Vector3 outEndPos, out Vector3 controlBEnd);
        Vector3 outControl;
        cableDef.maxAngleBetweenConnections.ClosestPointDir(outControlA, -outControlA, outStart, -outControlA*StreamableHighVoltageCable.BEZIER_CONSTANT_SMALL, out outEndPos, out outControl);

        Vector3 outPos;
        controlB.ClosestPointDir(outEndPos, outControl, endPosition, -outControl, out outStart, out outControlA, out outPos, out controlBEnd);
        Quaternion.LookRotation(outControlA).ClosestRotationTo(Quaternion.identity, cableDef.maxAngleBetweenConnections, out var targetRotationA);
        Quaternion.LookRotation(controlBEnd).ClosestRotationTo(Quaternion.identity, cableDef.maxAngleBetweenConnections, out var targetRotationB);

        rootParent.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        outStartPos = rootParent.transform.TransformPoint(startPosition);     
        outEndPos   = rootParent.transform.TransformPoint(outEndPos);     
        
        rootParent.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        outStartDir = rootParent.transform.TransformDirection(targetRotationA * Vector3.forward);
        outEndDir   = rootParent.transform.TransformDirection(targetRotationB * Vector3.forward);
        
        rootParent.transform.position     = outStartPos;
        rootParent.transform.rotation     = Quaternion.LookRotation(outStartDir);

        // The start point is zero because the root now sits on it.
        spf_localStartPtPos = Vector3.zero;
        spf_localEndPtPos   = outEndPos-outStartPos;
        spf_toPos           = endPosition;
        ind_fromPos         = startPosition;

        RefreshWires(rootParent.transform.InverseTransformPoint(outStartPos),
                          outControlA,
                          outControl, Vector3.zero,
                          hasStartSplitter,
                          hasEndSplitter, StreamedHologramData.MaterialType.Preview);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void AbandonHologramPreview(bool immediatelyRecycle=false)
    {
        // The same usage removal runs for each pending change, with the current cable's attach
        // position count. The usage text is rebuilt only if there was at least one change.
        if (cableDef.handedUsageIdx > 0)
        {
            var changes = Player.instance.builder.handHandler.machineUsageChanges;
            bool placedUsages = false;
            for (var index = 0; index < changes.Count; index++)
            {
                var change = changes[index];
                change.blueprint.RemoveHologramPreviewUsages(change.usageIndex, currentCableInstance.attachPositions.Length);
                placedUsages = true;
            }
            if (placedUsages) 
                Player.instance.builder.handHandler.usageText.InitializeUsagesText(Player.instance.builder.handHandler.machineUsageChanges, false);
        }
        UpdateSplinePositions();
        // Records the material index (Deconstruct when deleted, Preview otherwise) in the first
        // per-instance data slot.
        attributeArrays.PerInstanceAdditionalDataArray[0].x = (isDeleted ? MaterialType.Deconstruct : MaterialType.Preview).GetMaterialInstanceIdx();
        
        RecycleCableInstance();
        
        visFlags = VisualsFlags.None;

        // An immediate recycle only hides the hologram; otherwise its object is reactivated and
        // shown.
        switch (immediatelyRecycle)
        {
            case true:
                SetVisible(false);
                break;
            case false:
                gameObject.SetActive(true);
                SetVisible(true);
                break;
        }

    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RecycleCableInstance()
    {
        hasCableInstance = false;
        // The cable is cleared of attach positions before it goes back to the pool. If the pool
        // refuses it, the GameObject is destroyed.
        Array.Resize(ref currentCableInstance.attachPositions, 0);
        if(!HighVoltageCablePool.instance.TryRecycle(currentCableInstance))
            Destroy(currentCableInstance.gameObject);
        // Unity defers Destroy to the end of the frame, so the mesh manager lookup still finds the
        // object and recycles its mesh info when there is any.
        var poolInfo = HvcMeshManager.instance.GetInfo(currentCableInstance);
        if(poolInfo != null)
            HvcMeshManager.instance.Recycle(currentCableInstance, poolInfo);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ActivateCableInstance()
    {
        hasCableInstance = true;
        currentCableInstance = HighVoltageCablePool.instance.Request();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateSplinePositions()
    {
        startSplitter.SetPositionAndRotation(outStartPos, Quaternion.LookRotation(outStartDir));
        endSplitter.SetPositionAndRotation(outEndPos, Quaternion.LookRotation(outEndDir));
        // Splitters move even without a cable instance; only the cable's visual update is skipped.
        if (hasCableInstance && currentCableInstance != null)
            currentCableInstance.VisualUpdate();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetAttachPointA(Vector3 pos)
    {
        rootParent.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        // Sets the start at pos and keeps the previous outEndPos. Both directions become world
        // forward, so the root ends up at the start, unrotated.
        outStartPos = rootParent.transform.TransformPoint(pos);
        
        rootParent.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        outEndPos = rootParent.transform.TransformPoint(outEndPos);
        outStartDir = rootParent.transform.TransformDirection(Vector3.forward);
        outEndDir = rootParent.transform.TransformDirection(Vector3.forward);
        
        rootParent.transform.position = outStartPos;
        rootParent.transform.rotation = Quaternion.LookRotation(outStartDir);

        // Because the root is unrotated, this world difference serves as the end offset in root
        // space.
        spf_localEndPtPos = outEndPos-outStartPos;
        RefreshWires(rootParent.transform.InverseTransformPoint(outStartPos), Vector3.zero, Vector3.zero, spf_localEndPtPos, false, false, MaterialType.Block24);
        
        UpdateSplinePositions();
        startSplitter.transform.position = outStartPos;
        startSplitter.transform.rotation = Quaternion.LookRotation(outStartDir);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetAttachPointB(Vector3 pos)
    {
        rootParent.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        // The start is taken as the root's origin after the reset, and the end is set at pos.
        outStartPos = rootParent.transform.TransformPoint(Vector3.zero);
        outEndPos = rootParent.transform.TransformPoint(pos);
        
        outStartDir = rootParent.transform.TransformDirection(Vector3.forward);
        outEndDir = rootParent.transform.TransformDirection(Vector3.forward);
        
        rootParent.transform.position = outStartPos;
        rootParent.transform.rotation = Quaternion.LookRotation(outStartDir);

        // Converts the end into the space of the root now placed at the start.
        spf_localEndPtPos = rootParent.transform.InverseTransformPoint(outEndPos);
        RefreshWires(Vector3.zero, Vector3.zero, Vector3.zero, spf_localEndPtPos, false, false, MaterialType.Block24);
        
        UpdateSplinePositions();
        startSplitter.transform.position = outStartPos;
        startSplitter.transform.rotation = Quaternion.LookRotation(outStartDir);
        
        endSplitter.transform.position = outEndPos;
        endSplitter.transform.rotation = Quaternion.LookRotation(outEndDir);
    }

    /// <summary>
    /// Hierarchy references assigned by HighVoltageCableDefinition.GenerateUnbuiltHologramData from
    /// the prefab's named children.
    /// </summary>
    public GameObject                         rootParent;
    public Transform                          startSplitter;
    public Transform                          endSplitter;
    public Transform                          startSplitterRing;
    public Transform                          endSplitterRing;
    public MeshRenderer                       startSplitterMainRenderer;
    public MeshRenderer                       endSplitterMainRenderer;
    public MeshRenderer[]                     startSplitterAllRenderers;
    public MeshRenderer[]                     endSplitterAllRenderers;
    public RingSegmentMover                   startSplitterRingRef;
    public RingSegmentMover                   endSplitterRingRef;
    public InstanceAttribute                  startSplitterCoordAttach1PosAttr;
    public InstanceAttribute                  startSplitterCoordAttach2PosAttr;
    public InstanceAttribute                  endSplitterCoordAttach1PosAttr;
    public InstanceAttribute                  endSplitterCoordAttach2PosAttr;
    public InstanceAttribute                  startSplitterPosAttr;
    public InstanceAttribute                  endSplitterPosAttr;
    /// <summary>
    /// Ring display state, set up as fully opaque, 360 degrees and zero scale when the hologram is
    /// created.
    /// </summary>
    public bool                               startSplitterRingAlpha;
    public bool                               endSplitterRingAlpha;
    public float                              startSplitterRingAlphaPct;
    public float                              endSplitterRingAlphaPct;
    public float                              startSplitterRingEndDeg;
    public float                              endSplitterRingEndDeg;
    public float                              startSplitterRingScale;
    public float                              endSplitterRingScale;
    /// <summary>
    /// Read with endSplitterPos by SyncHologramTransform and set by the static sync methods of the
    /// definition.
    /// </summary>
    public Vector3                            startSplitterPos;
    public Matrix4x4                          startSplitterTRSMatrix;
    /// <summary>
    /// Written by SyncHologram, SetAttachPointA/B and NewHvcSyncHologramTransform, and read back by
    /// DebugHvcSyncHologramTransform.
    /// </summary>
    public Vector3                            spf_localStartPtPos;
    public Vector3                            spf_localEndPtPos;
    public Vector3                            spf_toPos;
    public Vector3                            ind_fromPos;
    /// <summary>
    /// Copied from the instance's containing network in NewHvcSyncHologramTransform.
    /// </summary>
    public float                              spf_maxSplitterScale;
    public int                                spf_queryAreaInt;
    public float                              spf_movePct;
    public float                              spf_scalePct;
    public float                              spf_ringRot;
}
