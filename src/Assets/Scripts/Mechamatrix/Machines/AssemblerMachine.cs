/*
 * Runs a recipe-driven crafter. Each instance has an input inventory at index 0 and an output
 * inventory at index 1. SimUpdate picks a status, then UpdateCrafting removes the recipe's
 * ingredients when a cycle starts and adds its output once timeCrafting reaches
 * curCraftingDuration. The cycle's 0–1 progress maps onto a 240-frame timeline read by UpdateAnims
 * and UpdateAudioState: the arm, lasers and quench particles switch at the AssemblerVisuals frame
 * constants, and one-shot sounds fire once per cycle under bit flags in stateInfo[0]. Saving
 * records recipe id, progress and crafting flag; loading rebuilds timeCrafting from them.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Assertions;

public class AssemblerDefinition : MachineDefinition<AssemblerInstance, AssemblerDefinition> {
    public float craftingEfficiency;
    public int outputEfficiency;
    public bool usesFuel;
    public float fuelConsumptionRate;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState() => true;

    /// <summary>
    /// Declares two inventories, matching the pair built in InitInstance. Efficiency comes from
    /// commonInfo.curEfficiency, and deconstruction uses the static GetAllResourcesOnDeconstruct.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<AssemblerInstance> CreateResourceContainerImplementation() => new() {
        GetCommonInfoRef = (ref AssemblerInstance inst) => ref inst.commonInfo,
        GetGridInfoRef = (ref AssemblerInstance inst) => ref inst.gridInfo,
        GetPowerInfoRef = (ref AssemblerInstance inst) => ref inst.powerInfo,
        GetMyGridInfo = (ref AssemblerInstance inst) => ref inst.gridInfo,
        SetMyGridInfo = (ref AssemblerInstance inst, GridInfo newGridInfo) => inst.gridInfo = newGridInfo,
        numInventories = 2,
        SetGameObjReference = (ref AssemblerInstance inst, GameObject obj) => { },
        getCurEfficiency = (ref AssemblerInstance inst) => inst.commonInfo.curEfficiency,
        getAllResourcesOnDeconstruct = AssemblerInstance.GetAllResourcesOnDeconstruct,
    };

    /// <summary>
    /// These values are used as indices into the streamed audioInstances, so the definition's audio
    /// sources must follow this order: Idle at 0, then ArmExtend, ArmRetract, Laser, Press.
    /// </summary>
    public enum AssemblerAudioSrcs {
        Idle, ArmExtend, ArmRetract, Laser, Press
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType() => MachineTypeEnum.Assembler;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref AssemblerInstance newInstance) {
        newInstance.powerInfo.maxConsumptionKw = 12f;
        newInstance.powerInfo.maxSupply = 0f;
        newInstance.powerInfo.reqIsInfinite = false;
        newInstance._myDef = this;
        newInstance.commonInfo.inventories = new Inventory[2] {
            new() { numSlots = 10, maxStackSize = 64, myStacks = new ResourceStack[10] },
            new() { numSlots = 10, maxStackSize = 64, myStacks = new ResourceStack[10] },
        };

        newInstance.targetRecipe = null;

        newInstance.maxIngredients = 10;

        newInstance.isCrafting = false;
        newInstance.timeCrafting = 0.0f;

        newInstance.commonInfo.shouldSaveManifestOnDeconstruct = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates() {
        base.CacheUpdateDelegates();
        updateStates += UpdateStreamedVisuals;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateStreamedVisuals(ref AssemblerInstance inst, ref StreamedMachineData<AssemblerInstance, AssemblerDefinition> streamedData, float dt) {
        if (streamedData.machineVisuals == null) {
            return;
        }
        
        var visState = streamedData.animState.GetStreamedVisState<AssemblerVisStateData>();
        UpdateAnims(ref streamedData, ref inst, ref visState);

        streamedData.animState.SetStreamedVisState(ref visState);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool UpdateAudioState(ref AssemblerInstance inst, ref StreamedMachineData<AssemblerInstance, AssemblerDefinition> streamedData) {
        if (streamedData.audioInstances == null || streamedData.stateInfo == null || streamedData.stateInfo.Length == 0) {
            return false;
        }

        ref var flags = ref streamedData.stateInfo[0];
        // A machine that is off or not crafting clears all four flags, so the next cycle can fire
        // every sound again.
        if (!inst.commonInfo.showAsOn || !inst.isCrafting) {
            flags = 0;
            return true;
        }

        // frame = round(progress × 240); progress 0.5 gives frame 120.
        var frame = Mathf.RoundToInt(inst.progress * 240.0f);
        // If bit 8 is still set while the frame is back under quenchFrame, a new cycle has begun
        // after a finished one, so the flags are cleared for it.
        if ((flags & 8) != 0 && frame < AssemblerVisuals.quenchFrame) {
            flags = 0;
        }

        // Each sound fires once per cycle and sets its bit: 1 for arm extend at frame 1, 2 for
        // lasers at 40, 4 for arm retract at 166, 8 for the press at 225. At frame 120 the first
        // two have fired and the others wait.
        if ((flags & 1) == 0 && frame >= AssemblerVisuals.armExtendSoundFrame) {
            streamedData.SetOneShotAudioOn((int)AssemblerAudioSrcs.ArmExtend);
            flags |= 1;
        }

        if ((flags & 2) == 0 && frame >= AssemblerVisuals.startLasersFrame) {
            streamedData.SetOneShotAudioOn((int)AssemblerAudioSrcs.Laser);
            flags |= 2;
        }

        if ((flags & 4) == 0 && frame >= AssemblerVisuals.armRetractSoundFrame) {
            streamedData.SetOneShotAudioOn((int)AssemblerAudioSrcs.ArmRetract);
            flags |= 4;
        }

        if ((flags & 8) == 0 && frame >= AssemblerVisuals.quenchFrame) {
            streamedData.SetOneShotAudioOn((int)AssemblerAudioSrcs.Press);
            flags |= 8;
        }

        return true;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool SetCustomAudioUpdateFunction(
        out UpdateAudioStateFunction<AssemblerInstance, AssemblerDefinition> func) {
        func = UpdateAudioState;
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateAnims(ref StreamedMachineData<AssemblerInstance, AssemblerDefinition> streamedData, ref AssemblerInstance inst, ref AssemblerVisStateData state, bool isInit = false)
    {
        if (!(streamedData.machineVisuals is AssemblerVisuals visuals)) {
            return;
        }

        // A machine that is not crafting is drawn at frame 0, where the arm is in and the lasers
        // are off.
        var progress = inst.isCrafting ? inst.progress : 0f;
        var closestFrame = Mathf.RoundToInt(progress * 240.0f);
        // The output inventory's count of the recipe's first output. A rise between updates marks
        // a finished cycle.
        var itemCount = inst.targetRecipe != null
            ? inst.GetOutputInventory().GetResourceCount(inst.targetRecipe.outputTypes[0].uniqueId)
            : 0;

        // The arm is out on frames [1, 166) and the lasers run on [40, 165). Progress 0.3 gives
        // frame 72, so both are on.
        var armOut = closestFrame >= AssemblerVisuals.armExtendSoundFrame &&
                     closestFrame < AssemblerVisuals.armRetractSoundFrame;
        var lasersOn = closestFrame >= AssemblerVisuals.startLasersFrame &&
                       closestFrame < AssemblerVisuals.endLasersFrame;
        var wasArmOut = !isInit &&
                        state.closestFrame >= AssemblerVisuals.armExtendSoundFrame &&
                        state.closestFrame < AssemblerVisuals.armRetractSoundFrame;
        var wereLasersOn = !isInit &&
                           state.closestFrame >= AssemblerVisuals.startLasersFrame &&
                           state.closestFrame < AssemblerVisuals.endLasersFrame;

        if (isInit || armOut != wasArmOut) {
            visuals.resAnimXfm.gameObject.SetActive(armOut);
        }

        if (lasersOn != wereLasersOn) {
            for (var laserIndex = 0; laserIndex < visuals.laserParticles.Length; ++laserIndex) {
                if (lasersOn) {
                    visuals.laserParticles[laserIndex].Play();
                } else {
                    visuals.laserParticles[laserIndex].Stop();
                }
            }
        }

        // Quench particles play when the output count grew since the last update, which happens
        // when UpdateCrafting completes a cycle.
        if (!isInit && itemCount > state.itemCount) {
            for (var quenchIndex = 0; quenchIndex < visuals.quenchParticles.Length; ++quenchIndex) {
                visuals.quenchParticles[quenchIndex].Play();
            }
        }

        // Transforms are recomputed only when the rounded frame changed.
        if (!isInit && closestFrame != state.lastAnimFrame) {
            streamedData.UpdateTransforms(ref inst);
        }

        // The new values are stored so the next call can detect changes against them.
        state.closestFrame = closestFrame;
        state.lastAnimFrame = closestFrame;
        state.itemCount = itemCount;
        state.lastFrameProgress = progress;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitStreamingDataFunctions(ref StreamedMachineData<AssemblerInstance, AssemblerDefinition> streamedData, ref AssemblerInstance inst) {
        base.InitStreamingDataFunctions(ref streamedData, ref inst);

        var visState = new AssemblerVisStateData();
        UpdateAnims(ref streamedData, ref inst, ref visState, true);
        streamedData.animState.SetStreamedVisState(ref visState);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Register(MachineManager machineManager) {
        base.Register(machineManager);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref AssemblerInstance inst, ref SaveState.BuildableSaveData saveData) {
        saveData.extraData = new ExtraAssemblerSaveData() {
            targetResType = inst.targetRecipe?.outputTypes[0].uniqueId ?? -1,
            targetRecipeId = inst.targetRecipe?.uniqueId ?? -1,
            progress = inst.progress,
            isCrafting = inst.isCrafting
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadStateData(ref AssemblerInstance inst, in SaveState.BuildableSaveData saveData) {
        // Anything that is not ExtraAssemblerSaveData, null included, is ignored and the
        // InitInstance defaults remain.
        if (!(saveData.extraData is ExtraAssemblerSaveData data)) {
            return;
        }

        // A negative recipe id means no recipe, and isCrafting is kept only when a recipe was
        // resolved.
        inst.targetRecipe = data.targetRecipeId < 0
            ? null
            : GameDefines.instance.GetSchematicsRecipeDataById(data.targetRecipeId);
        inst.isCrafting = data.isCrafting && inst.targetRecipe != null;
        // Progress is saved rather than elapsed time, so timeCrafting is rebuilt against the
        // current duration: progress 0.4 with a 5-second duration resumes at 2 seconds.
        inst.timeCrafting = inst.isCrafting ? data.progress * inst.curCraftingDuration : 0f;
    }

    [System.Serializable]
    public struct AssemblerVisStateData {
        public int closestFrame;
        public int lastAnimFrame;
        public int itemCount;
        public float lastFrameProgress;
    }

    [System.Serializable]
    public class ExtraAssemblerSaveData {
        public int targetResType;
        public int targetRecipeId;
        public float progress;
        public bool isCrafting;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GenericMachineInstanceRef GrabServerStateFromPersistedState(int persistedId) {
        return MachineManager.instance.GetGenericRefFromId((uint) persistedId, out var machineRef) ? machineRef : default;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnRestockPickup(int resId, ref ConveyorInstance belt, int restockable, float metalValue) {
        belt.curResCount++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnUnstockResource(int resId, ref ConveyorInstance belt, int restockable, float metalValue) {
        belt.curResCount = Mathf.Max(0, belt.curResCount - 1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CloneRestockableData(ResourceStack source, out ResourceStack clone, bool includeCount) {
        clone = ResourceStack.CreateSimpleStack(source.id, includeCount ? source.count : 0);
    }
}


/// <summary>
/// Per-machine state held by value. assemblerSpeedMultiplier is static, so changing it alters the
/// duration of every assembler at once.
/// </summary>
[System.Serializable]
public struct AssemblerInstance : IMachineInstance<AssemblerInstance, AssemblerDefinition>, IMachineInstance<AssemblerInstance>, IUntypedMachineInstance {
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public AssemblerDefinition _myDef;
    public SchematicsRecipeData targetRecipe;
    public bool isCrafting;
    public int maxIngredients;
    public float timeCrafting;
    public static float assemblerSpeedMultiplier = 1f;

    public AssemblerDefinition myDef {
        [MethodImpl(MethodImplOptions.NoInlining)] get => _myDef;
        [MethodImpl(MethodImplOptions.NoInlining)] set => _myDef = value;
    }

    public FunctionContainerForMachineInstance<AssemblerInstance> funcStruct { 
        [MethodImpl(MethodImplOptions.NoInlining)] get => _myDef.CreateResourceContainerImplementation();}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref AssemblerInstance inst) => ref inst.commonInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref AssemblerInstance inst) => ref inst.gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref AssemblerInstance inst) => ref inst.powerInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() => gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;

    public int numInventories {
        [MethodImpl(MethodImplOptions.NoInlining)] get => funcStruct.numInventories;}

    public float curEfficiency {
        [MethodImpl(MethodImplOptions.NoInlining)] get => funcStruct.getCurEfficiency(ref this);}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj) {
        funcStruct.SetGameObjReference(ref this, obj);
    }

    /// <summary>
    /// Divides elapsed time by the current duration and clamps to [0, 1], so the value stays in
    /// range if the duration shrinks mid-cycle.
    /// </summary>
    public float progress {
        [MethodImpl(MethodImplOptions.NoInlining)] get => math.clamp(timeCrafting / curCraftingDuration, 0.0f, 1f);}

    // Unique to Assembler

    public float curCraftingDuration {
        // Recipe duration / assemblerSpeedMultiplier × curEfficiency: 10 seconds, multiplier 2 and
        // efficiency 1 give 5. With no recipe it is Mathf.Epsilon, so progress divides by a
        // non-zero value. A multiplier of 0 makes the float division infinite, and no cycle would
        // complete.
        [MethodImpl(MethodImplOptions.NoInlining)] get =>
            targetRecipe != null ? (targetRecipe.duration / assemblerSpeedMultiplier) * commonInfo.curEfficiency : Mathf.Epsilon;}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in AssemblerInstance src) {
        powerInfo.maxConsumptionKw = src.powerInfo.maxConsumptionKw;
        maxIngredients = src.maxIngredients;
        targetRecipe = src.targetRecipe == null ? null : src.targetRecipe;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetOutputInventory() => ref commonInfo.inventories[1];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInputInventory() => ref commonInfo.inventories[0];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt) {
        powerInfo.ResetAfterMachineUpdate();

        if (targetRecipe == null) {
            isCrafting = false;
            timeCrafting = 0f;
            powerInfo.status = MachineStatus.OutOfIngredients;
            commonInfo.showAsOn = false;
        } else if (powerInfo.powerSatisfaction < 1.0f) {
            powerInfo.status = MachineStatus.OutOfPower;
        } else {
            UpdateCrafting(dt);
        }

        powerInfo.hasUpdated = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetOutputAmount() => targetRecipe.outputQuantities[0] * myDef.outputEfficiency;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCrafting(float dt) {
        if (!isCrafting) {
            if (!HasResourcesToCraft()) {
                powerInfo.status = MachineStatus.OutOfIngredients;
                commonInfo.showAsOn = false;
                return;
            }

            if (!HasSpaceToCraftOutput()) {
                powerInfo.status = MachineStatus.OutputFull;
                commonInfo.showAsOn = false;
                return;
            }

            TakeResourcesToCraft();

            isCrafting = true;
            timeCrafting = 0f;
        }

        // The dt of the starting tick already counts toward the cycle.
        timeCrafting += dt;
        powerInfo.status = MachineStatus.MakingResource;
        powerInfo.isActive = true;
        commonInfo.showAsOn = true;

        // Time past the duration is dropped when timeCrafting resets to 0. With a 5-second
        // duration and 0.1 steps, the output arrives on the tick that reaches 5.
        if (timeCrafting >= curCraftingDuration) {
            GetOutputInventory().AddResources(targetRecipe.outputTypes[0].uniqueId, GetOutputAmount());
            isCrafting = false;
            timeCrafting = 0f;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasSpaceToCraftOutput()
        => targetRecipe != null && commonInfo.inventories[1].CanAddResources(targetRecipe.outputTypes[0].uniqueId, GetOutputAmount());

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasResourcesToCraft() {
        if (targetRecipe == null) {
            return false;
        }
        for (int i = 0; i < targetRecipe.ingTypes.Length; i++) {
            if (commonInfo.inventories[0].GetResourceCount(targetRecipe.ingTypes[i].uniqueId) < targetRecipe.ingQuantities[i]) {
                return false;
            }
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TakeResourcesToCraft() {
        Assert.IsTrue(HasResourcesToCraft());
        Assert.IsTrue(HasSpaceToCraftOutput());

        for (int i = 0; i < targetRecipe.ingTypes.Length; i++) {
            commonInfo.inventories[0].TryRemoveResources(targetRecipe.ingTypes[i].uniqueId, targetRecipe.ingQuantities[i]);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref AssemblerInstance me) {
        List<ResourceStack> allResourcesOnDeconstruct = null;

        CommonMachineInfo.AddResStacksToList(ref allResourcesOnDeconstruct, me.commonInfo.inventories[0]);
        CommonMachineInfo.AddResStacksToList(ref allResourcesOnDeconstruct, me.commonInfo.inventories[1]);

        if (me.isCrafting && me.targetRecipe != null && me.targetRecipe.ingTypes.Length > 0) {
            CommonMachineInfo.AddResStacksToList(ref allResourcesOnDeconstruct, me.targetRecipe);
        }

        return allResourcesOnDeconstruct;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetAllResourcesOnDeconstruct() => GetAllResourcesOnDeconstruct(ref this);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ValidateAddResources(ref AssemblerInstance me, int resId, int inventoryIndex, out int slotNum,
        AddResourceValidationType validationType) {
        return me.commonInfo.ValidateAddResources(resId, inventoryIndex, out slotNum, validationType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) {
        return commonInfo.ValidateAddResources(resId, inventoryIndex, out slotNum, validationType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AddResources(ref AssemblerInstance me, int resId, out int remainder, int count = 1) {
        return me.commonInfo.AddResources(resId, out remainder, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count) {
        return commonInfo.AddResources(resId, out remainder, count);
    }

    public bool takeInputsFromBelts;
    public bool dontOutputToBelts;
    public MachineInstanceRef<ConveyorInstance> outputBeltRef;
    public List<ConveyorConnection> connections;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref readonly AssemblerDefinition GetDefCached() => ref GlobalMachineManager.GetRef<AssemblerDefinition>();
}

public class AssemblerVisuals : MachineVisuals<AssemblerInstance, AssemblerDefinition> {
    [Space(10f)]
    [SerializeField]
    public Transform resAnimXfm;

    [SerializeField]
    public int resAnimMatrixIndex;

    [SerializeField]
    public MachineParticleProxy[] laserParticles;

    [SerializeField]
    public MachineParticleProxy[] quenchParticles;

    [SerializeField]
    public int[] laserParticleIndices;

    [SerializeField]
    public int[] quenchParticleIndices;
    /// <summary>
    /// Frame points on the 240-frame cycle that UpdateAnims and UpdateAudioState compare against.
    /// </summary>
    public const int armExtendSoundFrame = 1;
    public const int armRetractSoundFrame = 166;
    public const int startLasersFrame = 40;
    public const int endLasersFrame = 165;
    public const int quenchFrame = 225;

    // Audio
    [SerializeField]
    public FMODAudioSource pressAudio;
    [SerializeField]
    public FMODAudioSource armExtendAudio;
    [SerializeField]
    public FMODAudioSource armRetractAudio;
    [SerializeField]
    public FMODAudioSource laserAudio;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CopyAudio(ref MachineFMODSource[] audioSources) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleCleanup() {
        // Only a non-zero machineInstanceReference is removed from InstanceManager.
        if (machineInstanceReference == 0) {
            return;
        }

        InstanceManager.RemoveInstance(machineInstanceReference);
    }
}
