/*
 * Runs the player's per-frame targeting and gathering from LateUpdate through ProcessInput. A
 * camera raycast picks the targeted machine and records it, along with any destructible and
 * scannable hits, on the player's inspector. The take-resources box is then updated according to
 * currentTakeResourceMode, and HUD prompts are refreshed from the new targets. Finally the
 * interact input either fires the targeted interactable or opens the targeted machine's menu. In
 * machine multi-collect mode the box bounds gather nearby resource providers, pending buildables
 * and collecting conveyor miners into targetTakeResourceSources, and the gather prompt lists the
 * largest stacks from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using RootMotion.FinalIK;

public partial class PlayerInteraction : MonoBehaviour
{
    public enum TakeResourceMode
    {
        None,
        MachineMultiCollect,
        FrobbableMultiGather
    }

    [SerializeField] public float _interactionRange;

    [Space(10)]
    [SerializeField] public GameObject takeResourcesBox;
    [SerializeField] public float takeResourcesRange;
    [SerializeField] public LayerMask defaultMask;
    [SerializeField] public LayerMask buildableMask;

    /// <summary>
    /// Selects which branch UpdateTakeResourcesBox runs; None leaves the box untouched.
    /// </summary>
    public TakeResourceMode currentTakeResourceMode = TakeResourceMode.None;
    [NonSerialized] public bool wasUsingTakeResourcesBox;
    public Vector3 takeResourcesBoxOrigin;
    public GenericMachineInstanceRef takeResourcesBoxOriginGridObj;
    public Bounds _takeResourcesBounds;
    public List<IMachineInstanceRef> targetTakeResourceSources = new List<IMachineInstanceRef>();

    public ResourceInfo lastResourceTypeTaken;
    [NonSerialized] public int resourcesTakenStreak = 0;
    /// <summary>
    /// Window in seconds within which RecordStreak adds to the streak instead of restarting it.
    /// </summary>
    public const float STREAK_DURATION = 1f;
    public float lastTimeResourceTaken;
    public float lastTimeFrobbableTaken;
    /// <summary>
    /// Seconds subtracted from lastTimeFrobbableTaken when frobbable multi-gather mode ends.
    /// </summary>
    public const float MULTI_GATHER_COOLDOWN_TIME = 0.25f;
    public IInteractable targetInteractable;
    [NonSerialized] public GenericMachineInstanceRef targetResourceTakeable;
    public GenericMachineInstanceRef targetMachineRef;
    public GenericMachineInstanceRef lastInspectedMachineRef;
    public GenericMachineInstanceRef lastInspectedPowerableMachineRef;

    public Transform DEBUG_testHitObj;

    public float interactionRange { get { return _interactionRange; } }
    /// <summary>
    /// The box GameObject's active flag is what decides whether the box is in use; OnEnable clears
    /// it.
    /// </summary>
    public bool usingTakeResourcesBox { get { return takeResourcesBox.activeSelf; } }
    public Bounds takeResourcesBounds { get { return _takeResourcesBounds; } }

    public bool cancelTakeResources = false;

    /// <summary>
    /// Keys naming the HUD prompt slot that UpdateActionPromptText and UpdateInteractionPromptText
    /// write to.
    /// </summary>
    public const string TOK_INTERACT = "Interact";
    public const string TOK_INSPECT = "Inspect";
    public const string TOK_GATHER = "Gather";
    public const string TOK_PICKUP = "Pickup";
    public const string TOK_DETONATE = "Detonate";

    /// <summary>
    /// Prefers the last inspected machine while it is still valid and powerable. Otherwise it falls
    /// back to the last machine that UpdateRaycastTarget recorded as powered or as a power
    /// supplier.
    /// </summary>
    public GenericMachineInstanceRef GetLastInspectedPowerableMachine()
    {
        if (!lastInspectedMachineRef.IsValid())
            return lastInspectedPowerableMachineRef;

        if (lastInspectedMachineRef.GetReadonlyUntyped() is IPowerableMachine)
            return lastInspectedMachineRef;
        else
            return lastInspectedPowerableMachineRef;
    }

    public void OnEnable()
    {
        takeResourcesBox.SetActive(false);
    }

    public void Start()
    {
        HUD.instance?.UpdateTakeResourceModeText(PlayerInteraction.TakeResourceMode.None);
    }

    public void LateUpdate()
    {
        ProcessInput();
    }

    public void ProcessInput()
    {
        // Order matters: the raycast refreshes the targets that the box update, the HUD prompts
        // and the interact handling below all read.
        UpdateRaycastTarget();
        UpdateTakeResourcesBox();
        UpdateUI();
        // An interactable target takes priority; the machine menu only opens when there is none or
        // it is not currently interactable.
        if (InputHandler.instance.InteractShortUp && targetInteractable != null && targetInteractable.interactable)
            targetInteractable.Interact();
        else if (InputHandler.instance.InteractShortUp && targetMachineRef.IsValid())
            UIManager.instance.OpenMachineMenu(targetMachineRef);

        hasOutlineOn = false;

        // Releasing the on-button outlines the machine the inspector currently records. Releasing
        // the off-button clears the outline, but only while some machine is recorded.
        bool toggledMachineOutlinesOnH = InputHandler.instance.input.GetButtonUp("ToggleMachineOutlinesOn");
        if (toggledMachineOutlinesOnH && !hasOutlineOn)
        {
            if (Player.instance.inspector.machineHit != null && Player.instance.inspector.machineHit.IsValid())
                Player.instance.inspector.ui.SetOutlineable(Player.instance.inspector.machineHit);
            hasOutlineOn = true;
        }
        bool toggledMachineOutlinesOffH = InputHandler.instance.input.GetButtonUp("ToggleMachineOutlinesOff");
        if (toggledMachineOutlinesOffH )
        {
            if (Player.instance.inspector.machineHit != null && Player.instance.inspector.machineHit.IsValid())
                Player.instance.inspector.ui.ClearOutlineable();
        }
    }

    /// <summary>
    /// Returns the targeted machine only when resources can be taken from it and nothing
    /// interactable is targeted, so interactables win. It relies on targetInteractable already
    /// being set for this frame.
    /// </summary>
    public GenericMachineInstanceRef GetTargetResourceTakeable()
    {
        if (targetInteractable != null)
            return default;

        if (targetMachineRef != null && targetMachineRef.IsValid())
        {
            if (targetMachineRef.GetReadonlyUntyped() is IResourceTakeable)
            {
                return targetMachineRef;
            }
        }
        return default;
    }

    public bool hasOutlineOn = false;
    /// <summary>
    /// Returns the targeted machine's instance as an interactable, or null when no valid machine is
    /// targeted or it does not implement IInteractable.
    /// </summary>
    public IInteractable GetTargetInteractable()
    {
        if (targetMachineRef != null && targetMachineRef.IsValid())
        {
            if (targetMachineRef.GetReadonlyUntyped() is IInteractable)
            {
                return targetMachineRef.GetReadonlyUntyped() as IInteractable;
            }
        }
        return null;
    }

    public void UpdateRaycastTarget()
    {
        RaycastHit hit;

        // While the take-resources box is shown, the ray tests the buildable layers instead of the
        // default ones.
        int mask = defaultMask;
        if (usingTakeResourcesBox)
            mask = buildableMask;

        if (Physics.Raycast(Player.instance.cam.transform.position, Player.instance.cam.transform.forward, out hit, 10000, mask))
        {
            // Machine hits count only within takeResourcesRange of the player body, even though
            // the ray itself reaches 10000 units.
            targetMachineRef = CheckForInteraction<GenericMachineInstanceRef>(hit, takeResourcesRange);

            // record instances for inspection
            if (targetMachineRef != null && targetMachineRef.IsValid())
            {
                Player.instance.inspector._machineHit = targetMachineRef;
                lastInspectedMachineRef = targetMachineRef;
                // Machines with a power connection, or that supply power, become the fallback for
                // GetLastInspectedPowerableMachine.
                if (targetMachineRef.GetPowerInfo().hasConnection || targetMachineRef.GetReadonlyUntyped() is IPowerSupplierMachine)
                    lastInspectedPowerableMachineRef = targetMachineRef;
            }
            else
            {
                Player.instance.inspector._machineHit = default;
            }

            // record other hits
            Player.instance.inspector._destructibleHit = CheckForNoRangeLimitInteraction<DestructibleData>(hit);
            // Destructible and scannable hits are recorded at any distance the ray reaches.
            Player.instance.inspector._scannableHit = CheckForNoRangeLimitInteraction<ScannableData>(hit);

            // GetTargetInteractable must run first because GetTargetResourceTakeable reads
            // targetInteractable.
            targetInteractable = GetTargetInteractable();
            targetResourceTakeable = GetTargetResourceTakeable();
        }
        else
        {
            // A miss clears every target and inspector hit so nothing from the previous frame
            // lingers.
            targetMachineRef = default;
            Player.instance.inspector._machineHit = default;
            Player.instance.inspector._destructibleHit = null;
            Player.instance.inspector._scannableHit = null;
            targetInteractable = null;
            targetResourceTakeable = default;
        }

        return;
    }

    public T CheckForInteraction<T>(RaycastHit hit, float interactionRange)
    {
        // Compares squared distances to avoid a square root. With range 5 the limit is 25, so a
        // hit 4.9 units away (24.01) passes. Distance is measured from the player transform, not
        // the camera.
        float sqDist = (Player.instance.transform.position - hit.point).sqrMagnitude;
        if (sqDist > interactionRange * interactionRange)
            return default(T);

        return CheckForNoRangeLimitInteraction<T>(hit);
    }

    /// <summary>
    /// Adds count to the streak if the previous take was less than STREAK_DURATION ago, otherwise
    /// restarts at count. Example: a take at 10.0 s and then one of 2 at 10.6 s raises the streak
    /// by 2. This method does not update lastTimeResourceTaken.
    /// </summary>
    public void RecordStreak(ResourceInfo ri, int count = 1)
    {
        if (Time.time < lastTimeResourceTaken + STREAK_DURATION)
            resourcesTakenStreak += count;
        else
            resourcesTakenStreak = count;

        lastResourceTypeTaken = ri;
    }

    public void UpdateUI()
    {
        // With a resource takeable target, the gather prompt lists up to two stacks, largest
        // first, each as "Take" plus the name on its own line. A final "..." line is added when
        // more stacks exist.
        if (targetResourceTakeable != null && targetResourceTakeable.IsValid() && targetResourceTakeable.GetReadonlyUntyped() is IResourceTakeable)
        {
            List<ResourceStack> topResources = GetTopResources(2, out bool showMoreText);
            string promptText = "";
            foreach(ResourceStack topResource in topResources)
            {
                promptText += "Take " + topResource.info.displayName;
                // A newline follows every entry except the last, and follows the last one too when
                // "..." comes after it.
                if (!topResource.Equals(topResources[topResources.Count-1]) || showMoreText)
                    promptText += "\n";
            }
            if (showMoreText)
                promptText += "...";
            HUD.instance?.UpdateActionPromptText(TOK_GATHER, promptText);
            HUD.instance?.UpdateInteractionPromptText(TOK_INTERACT, "");
        }
        else if (targetInteractable != null)
        {
            HUD.instance?.UpdateInteractionPromptText(TOK_INTERACT, targetInteractable.interactButtonPromptOverride);
            HUD.instance?.UpdateActionPromptText(TOK_GATHER, "");
        }
        else
        {
            // With no target, the gather prompt is cleared only when there is no active streak, so
            // a running streak keeps its prompt.
            if (resourcesTakenStreak <= 0)
            {
                HUD.instance?.UpdateActionPromptText(TOK_GATHER, "");
            }
            HUD.instance?.UpdateInteractionPromptText(TOK_INTERACT, "");
        }
    }

    /// <summary>
    /// Enters machine multi-collect mode around targetPos and rebuilds targetTakeResourceSources
    /// from scratch against the new bounds.
    /// </summary>
    public void UpdateMachineTakeResourcesBox(Vector3 targetPos)
    {
        currentTakeResourceMode = TakeResourceMode.MachineMultiCollect;
        wasUsingTakeResourcesBox = true;

        Vector3 machinePos = targetPos;

        takeResourcesBoxOrigin = machinePos;
        targetTakeResourceSources.Clear();

        // Snaps the height down to a multiple of 0.5: y 3.7 becomes 3.5, and -0.2 becomes -0.5.
        machinePos.y = (Mathf.FloorToInt(machinePos.y / 0.5f) * 0.5f);
        takeResourcesBox.transform.position = machinePos;

        // Bounds take a full size, so this is a cube takeResourcesRange on each side, centred on
        // the snapped position.
        _takeResourcesBounds = new Bounds(machinePos, new Vector3(takeResourcesRange, takeResourcesRange, takeResourcesRange));

        // Pending buildables are checked first; anything that is not a resource provider is
        // skipped.
        foreach (IMachineInstanceRef machineInstanceRef in Player.instance.builder.pendingBuildables)
        {
            if (machineInstanceRef.GetReadonlyUntyped() is not IResourceProvider)
                continue;

            bool isWithinBounds = _takeResourcesBounds.Intersects(machineInstanceRef.GetGridInfo().unityMachineAABB);
            if (isWithinBounds)
            {
                targetTakeResourceSources.Add(machineInstanceRef);
            }
        }

        // Then every registered machine that provides resources and overlaps the bounds is added.
        foreach (IMachineInstanceRef machineInstanceRef in MachineManager.instance.idLookup.Values)
        {
            if (machineInstanceRef.GetReadonlyUntyped() is not IResourceProvider) 
                continue;

            bool isResourceProvider = machineInstanceRef.GetReadonlyUntyped() is IResourceProvider;
            bool isWithinBounds = _takeResourcesBounds.Intersects(machineInstanceRef.GetGridInfo().unityMachineAABB);
            bool isWithinProviderRange = isResourceProvider && CheckForResourcesInProviderBounds(machineInstanceRef, out List<ResourceStack> stacks);
            if (isWithinBounds || isWithinProviderRange)
            {
                targetTakeResourceSources.Add(machineInstanceRef);
            }
        }

        // Then buildable conveyor miners (special case)
        foreach (ConveyorMiner miner in ConveyorMiner.GetAllConveyorMiners())
        {
            // Only miners that are currently collecting count, and they are tested against their
            // collision bounds.
            if (!miner.gridObj.isCollecting)
                continue;

            if (_takeResourcesBounds.Intersects(miner.gridObj.collisionBounds))
            {
                targetTakeResourceSources.Add(miner.gridObj.conveyorMineInstanceRef);
            }
        }
    }

    /// <summary>
    /// In machine mode with the box shown, the box trails the raycast point and the player's yaw,
    /// and any overlapping buildable collider outside the hovered machine cancels the take. With
    /// the box hidden, it is re-seeded on the current resource takeable target. In frobbable mode
    /// the box stays on the ray only while the surface behind the hit is the expected material.
    /// </summary>
    public void UpdateTakeResourcesBox()
    {
        if (currentTakeResourceMode == TakeResourceMode.MachineMultiCollect)
        {
            // Machine mode
            if (usingTakeResourcesBox)
            {
                if (raycastHitHitSomething)
                {
                    wasUsingTakeResourcesBox = true;
                    targetTakeResourcesPos = raycastPosition;
                }
                // Lerping by deltaTime * 8 covers a fraction of the remaining gap each frame,
                // about 13% at 60 fps, so the box eases toward its target.
                takeResourcesBox.transform.position = Vector3.Lerp(takeResourcesBox.transform.position, targetTakeResourcesPos, Time.deltaTime * 8f);
                takeResourcesBox.transform.rotation = Quaternion.Lerp(takeResourcesBox.transform.rotation, Quaternion.Euler(0f, Player.instance.fpcontroller.transform.rotation.eulerAngles.y, 0f), Time.deltaTime * 8f);
                // OverlapBox takes half extents, so this query spans twice takeResourcesRange
                // along each axis.
                Collider[] hitColliders = Physics.OverlapBox(takeResourcesBox.transform.position, new Vector3(takeResourcesRange, takeResourcesRange, takeResourcesRange), takeResourcesBox.transform.rotation, buildableMask);
                foreach (Collider col in hitColliders)
                {
                    Transform curTrans = col.transform;
                    // Walks up from the hit collider to see whether it belongs to the machine the
                    // builder is hovering. On a match the take stays allowed and the bounds are
                    // re-centred on the box.
                    while (curTrans != null)
                    {
                        // With no hovered machine the walk stops while curTrans is still set, so
                        // such colliders never cancel.
                        if (Player.instance.builder.hoverMachineGO == null)
                            break;

                        if (curTrans.gameObject == Player.instance.builder.hoverMachineGO)
                        {
                            cancelTakeResources = false;
                            _takeResourcesBounds = new Bounds(takeResourcesBox.transform.position, new Vector3(takeResourcesRange, takeResourcesRange, takeResourcesRange));
                            break;
                        }

                        // if we didn't enter the break; then we didn't hit a valid target
                        // keep iterating in case we hit an object within the parent hierarchy of a valid target!
                        curTrans = curTrans.parent;
                    }

                    // Reaching the root without a match means a collider outside the hovered
                    // machine, which cancels the take and ends the scan.
                    if (curTrans == null)
                    {
                        cancelTakeResources = true;
                        break;
                    }
                }
            }
            else
            {
                // With the box hidden, re-centres on the targeted takeable machine's AABB, so that
                // target must be valid here.
                takeResourcesBoxOriginGridObj = targetResourceTakeable;
                UpdateMachineTakeResourcesBox(targetResourceTakeable.GetGridInfo().unityMachineAABB.center);
                wasUsingTakeResourcesBox = false;
            }
        }
        else if (currentTakeResourceMode == TakeResourceMode.FrobbableMultiGather)
        {
            // Samples the material half a unit behind the hit surface, against the normal, so it
            // reads the voxel that was hit rather than the space in front of it.
            if (raycastHitHitSomething
                && VoxelManager.instance.GetShapeMaterial(raycastPosition + (raycastHitNormal * -0.5f), false) == VoxReader.VoxelandKit_blue)
            {
                currentTakeResourceMode = TakeResourceMode.FrobbableMultiGather;
                wasUsingTakeResourcesBox = true;
                targetTakeResourcesPos = raycastPosition;
                takeResourcesBox.transform.position = Vector3.Lerp(takeResourcesBox.transform.position, targetTakeResourcesPos, Time.deltaTime * 8f);
                takeResourcesBox.transform.rotation = Quaternion.Lerp(takeResourcesBox.transform.rotation, Quaternion.Euler(0f, Player.instance.fpcontroller.transform.rotation.eulerAngles.y, 0f), Time.deltaTime * 8f);
                _takeResourcesBounds = new Bounds(takeResourcesBox.transform.position, new Vector3(takeResourcesRange, takeResourcesRange, takeResourcesRange));
            }
            else
            {
                // Leaving the mode moves the last frobbable time back by the cooldown, making the
                // next gather available 0.25 s sooner.
                currentTakeResourceMode = TakeResourceMode.None;
                lastTimeFrobbableTaken -= MULTI_GATHER_COOLDOWN_TIME;
            }
        }
    }

    #region Resource Collection
    /// <summary>
    /// Collects, across every selected source, each stored stack that is below its maximum count.
    /// Sources with no processor state, or an empty one, add nothing.
    /// </summary>
    public List<ResourceStack> GetAllResourcesToTake()
    {
        List<ResourceStack> resourcesToTake = new List<ResourceStack>();
        foreach (IMachineInstanceRef iMiRef in targetTakeResourceSources)
        {
            var resProvider = iMiRef.GetReadonlyUntyped() as IResourceProvider;
            if (resProvider.resourceProcessorState == null || resProvider.resourceProcessorState.Count <= 0)
                continue;

            foreach (int rId in resProvider.resourceProcessorState.GetCurrentlyHeldResources())
            {
                var resStack = resProvider.resourceProcessorState.returnStored[rId];
                var resMaxStack = resProvider.resourceProcessorState.returnStoredMax[rId];
                if (resStack.count < resMaxStack.count)
                    resourcesToTake.Add(resStack);
            }
        }
        return resourcesToTake;
    }

    public List<ResourceStack> GetTopResources(int numTopPlaces, out bool showMoreText)
    {
        List<ResourceStack> holder = GetAllResourcesToTake();
        // Sorts by count in descending order. With counts 3, 9, 5 and two places, the result is 9
        // and 5 with showMoreText set.
        holder.Sort((x, y) => y.count.CompareTo(x.count));
        if (holder.Count > numTopPlaces)
        {
            showMoreText = true;
            return holder.GetRange(0, numTopPlaces);
        }
        showMoreText = false;
        return holder;
    }
    #endregion

    public bool raycastHitHitSomething;
    public Vector3 raycastPosition;
    public Vector3 raycastHitNormal;
    public Vector3 targetTakeResourcesPos;

    /// <summary>
    /// Searches the hit collider's GameObject and its ancestors for a T, so a hit on a child
    /// collider still finds a component on a parent.
    /// </summary>
    public T CheckForNoRangeLimitInteraction<T>(RaycastHit hit)
    {
        if (hit.collider == null)
            return default(T);

        return hit.collider.GetComponentInParent<T>();
    }

    /// <summary>
    /// Outputs the provider's peeked stacks and returns true only when there is something to take
    /// and its AABB overlaps the current bounds. _takeResourcesBounds must therefore already be
    /// set.
    /// </summary>
    public bool CheckForResourcesInProviderBounds(IMachineInstanceRef provider, out List<ResourceStack> stacks)
    {
        stacks = provider.PeekResourcesToTake();
        return stacks != null && stacks.Count > 0 && _takeResourcesBounds.Intersects(provider.GetGridInfo().unityMachineAABB);
    }
}
