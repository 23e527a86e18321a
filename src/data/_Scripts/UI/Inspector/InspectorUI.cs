/*
 * Drives the machine inspector panel. SetInspectingMachine picks one InspectorItem per machine
 * type. Most Set methods then follow the same steps: hide every panel, move the outline to the
 * target, raise that type's panel by alpha, set the title to the builder's display name and let
 * the panel fill itself from the instance. A shared power and fuel strip is toggled through three
 * canvas groups, and its outer group fades only once both the power and fuel parts are hidden.
 * _lastOutlinedInstanceRef tracks the outlined machine, and each switch turns its outline off
 * before outlining the next target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Unity.Mathematics;

/// <summary>
/// Unity adds a CanvasGroup when this component is added; the serialized canvasGroup field is still
/// assigned on its own.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class InspectorUI : MonoBehaviour
{
    [Header("Canvas")]
    [SerializeField] public Canvas myCanvas;
    [SerializeField] public RectTransform topLevelRect;

    [Space(10)]
    public List<InspectorItem> inspectors;

    [SerializeField] public DefaultInspectorItem defaultInspector;
    [SerializeField] public ConveyorInspectorItem conveyorInspector;
    [SerializeField] public InserterInspectorItem inserterInspector;
    [SerializeField] public MonorailDepotInspector monorailDepotInspector;
    [SerializeField] public PlanterInspectorItem planterInspector;
    [SerializeField] public ChestInspectorItem chestInspector;
    [SerializeField] public DestructibleInspectorItem destructibleInspector;
    [SerializeField] public DefaultInspectorItem scannableInspector;
    [SerializeField] public DrillInspectorItem drillInspector;
    [SerializeField] public SmelterInspectorItem smelterInspector;
    [SerializeField] public BlastSmelterInspectorItem blastSmelterInspector;
    [SerializeField] public AssemblerInspectorItem assemblerInspector;

    [SerializeField] public GeneratorInspectorItem generatorInspector;
    [SerializeField] public ThresherInspector thresherInspector;
    [SerializeField] public SolarPanelInspector solarPanelInspector;
    [SerializeField] public AccumulatorInspector accumulatorInspector;
    [SerializeField] public ProductionTerminalInspectorItem researchStationInspector;
    [SerializeField] public MemoryTreeInspectorItem memorytreeInspector;
    [SerializeField] public WaterWheelInspector waterWheelInspector;

    [Header("Shared Elements")]
    [SerializeField] public CanvasGroup canvasGroup;
    [SerializeField] public TextMeshProUGUI title;
    [SerializeField] public RectTransform background;

    [Header("Power and Fuel Info")]
    [SerializeField] public CanvasGroup powerAndFuelCG;

    [Space(10)]
    [SerializeField] public CanvasGroup powerCanvasGroup;
    [SerializeField] public TextMeshProUGUI powerStatus;
    [SerializeField] public Image powerFill;

    [Space(10)]
    [SerializeField] public CanvasGroup fuelCanvasGroup;
    [SerializeField] public InventoryResourceSlotUI fuelSlot;
    /// <summary>
    /// Shown and hidden together with fuelCanvasGroup.
    /// </summary>
    [SerializeField] public CanvasGroup fuelOutCanvasGroup;


    /// <summary>
    /// Satisfaction below this fraction is labelled Low Power, so 0.2 shows Low Power 20%.
    /// </summary>
    public const float LOW_POWER_THRESHOLD = 0.25f;

    /// <summary>
    /// While false, Update re-outlines the last outlined machine every frame; ClearInspected sets
    /// it false.
    /// </summary>
    public bool inspecting = false;
    public PlayerInspector inspector = null;





    /// <summary>
    /// The machine currently outlined, or INVALID_REFERENCE when none; the outline methods check
    /// IsValid before looking it up.
    /// </summary>
    public GenericMachineInstanceRef _lastOutlinedInstanceRef;
    public GenericMachineInstanceRef curMachineTarget;


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
    }
    public void Update()
    {
        // Raises every panel whose GameObject is active back to full alpha each frame, so alpha
        // set by HideAllInspectors lasts only until the next Update unless the panel's GameObject
        // is inactive.
        foreach (var inspector in inspectors)
        {
            bool isActive = inspector.gameObject.activeSelf;
            if (isActive)
            {
                inspector.SetAlpha(1);
            }
        }

        // While not inspecting, the last outlined machine is outlined again every frame. The call
        // is skipped when the lookup yields null.
        if (inspecting == false)
        {
            if (_lastOutlinedInstanceRef.IsValid())
            {
                MachineManager.instance.GetStreamedInstance(_lastOutlinedInstanceRef, out var outlineComponent);
                outlineComponent?.SetOutline(true);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetOutlineable(in GenericMachineInstanceRef inspected)
    {
        if (_lastOutlinedInstanceRef.IsValid())
        {
            MachineManager.instance.GetStreamedInstance(_lastOutlinedInstanceRef, out var outlineComponent);
            outlineComponent?.SetOutline(false);
        }

        _lastOutlinedInstanceRef = inspected;
        MachineManager.instance.GetStreamedInstance(_lastOutlinedInstanceRef, out var outline);
        outline?.SetOutline(true);

    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ClearOutlineable()
    {
        if (_lastOutlinedInstanceRef.IsValid())
        {
            MachineManager.instance.GetStreamedInstance(_lastOutlinedInstanceRef, out var outlineComponent);
            outlineComponent?.SetOutline(false);
        }
        _lastOutlinedInstanceRef = GenericMachineInstanceRef.INVALID_REFERENCE;

    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void HideAllInspectors()
    {
        foreach (var inspector in inspectors)
        {
            inspector.SetAlpha(0);
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetDefaultMachineInspected(in GenericMachineInstanceRef machineRef)
    {

        HideAllInspectors();
        SetOutlineable(machineRef);
        defaultInspector.SetAlpha(1);

        var inst = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
    }

    [Obsolete]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetDefaultInspected(string name, GameObject inspected = null)
    {
        HideAllInspectors();
        ClearOutlineable();
        defaultInspector.SetAlpha(1);

        title.text = "Not Found!";
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetVoxelInspected()
    {
        HideAllInspectors();
        ClearOutlineable();
        defaultInspector.SetAlpha(1);

        title.text = "Voxel";
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetInspectingMachine(GenericMachineInstanceRef machineHit)
    {
        ClearOutlineable();
        HideAllInspectors();

        BuilderInfo machineDef = machineHit.builderInfo;

        // A reference object carrying a Frobbable takes priority over the machine type and shows
        // the destructible view instead.
        if (machineHit.GetCommonInfo().refGameObj != null && machineHit.GetCommonInfo().refGameObj.TryGetComponent(out Frobbable frob))
        {
            SetDestructibleInspected(frob);
            return;
        }

        // Each case returns, so SetDefaultMachineInspected runs only for unmatched types.
        switch (machineHit.typeIndex)
        {
            case MachineTypeEnum.Accumulator: SetAccumulatorInspected(machineHit); return;
            case MachineTypeEnum.Conveyor: SetConveyorInspected(machineHit); return;
            case MachineTypeEnum.Inserter: SetInserterInspected(machineHit); return;
            case MachineTypeEnum.TransitDepot: SetMonorailDepotInspected(machineHit); return;
            case MachineTypeEnum.Chest: SetChestInspected(machineHit); return;
            case MachineTypeEnum.Drill: SetMiningInspected(machineHit); return;
            case MachineTypeEnum.Smelter: SetSmelterInspected(machineHit); return;
            case MachineTypeEnum.BlastSmelter: SetBlastSmelterInspected(machineHit); return;
            case MachineTypeEnum.Assembler: SetAssemblerInspector(machineHit); return;
            case MachineTypeEnum.Planter: SetPlanterInspector(machineHit); return;
            case MachineTypeEnum.PowerGenerator: SetGeneratorInspected(machineHit); return;
            case MachineTypeEnum.Thresher: SetThresherInspected(machineHit); return;
            case MachineTypeEnum.MemoryTree: SetMemoryTreeInspected(machineHit); return;
            case MachineTypeEnum.WaterWheel: SetWaterWheelInspected(machineHit); return;
            case MachineTypeEnum.SolarPanel: SetSolarPanelInspected(machineHit); return;
            case MachineTypeEnum.ProductionTerminal: SetProductionTerminalInspected(machineHit); return;
        }
        SetDefaultMachineInspected(machineHit);

    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetAccumulatorInspected(GenericMachineInstanceRef machineRef)
    {
        var inst = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        HideAllInspectors();
        SetOutlineable(machineRef);
        accumulatorInspector.SetAlpha(1);
        accumulatorInspector.Set((AccumulatorInstance)inst);

    }




    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetConveyorInspected(GenericMachineInstanceRef machineRef)
    {
        var inst = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        HideAllInspectors();
        SetOutlineable(machineRef);
        conveyorInspector.SetAlpha(1);

        // The conveyor panel's GameObject is also activated, so Update keeps raising it.
        conveyorInspector.gameObject.SetActive(true);

        ConveyorInstance item = (ConveyorInstance)inst;
        var conv = ConveyorInstance.PeekResourcesToTake(ref item);

        // Fills widget idx with the id of the idx-th resource, or clears it when the list is
        // shorter; with two resources and three widgets, the third is cleared.
        void UpdateSidePanel(int idx)
        {
            if (conv.Count <= idx)
            {
                conveyorInspector.items[idx].SetSlot(0);
                return;
            }
            int conID = conv[idx].id;
            conveyorInspector.items[idx].SetSlot(conID);
        }

        // The loop runs over itemNames but writes into items, so items must be at least as long as
        // itemNames.
        for (int i = 0; i < conveyorInspector.itemNames.Length; i++)
        {
            UpdateSidePanel(i);

        }

        SetInspectorSize(conveyorInspector.inspectorSize);

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetInserterInspected(GenericMachineInstanceRef machineRef)
    {
        var inst = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";

        HideAllInspectors();
        SetOutlineable(machineRef);
        inserterInspector.SetAlpha(1);

        inserterInspector.Set((InserterInstance)inst);
        // Fuel status comes from the panel's MachineStats fields, not from the inserter instance;
        // the power strip is left as it was.
        SetFuelStatus(inserterInspector.machineStats.hasFuel, inserterInspector.machineStats.curFuel);


    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetMonorailDepotInspected(GenericMachineInstanceRef machineRef)
    {
        var inst = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        TransitDepotInstance depot = inst is TransitDepotInstance depotT ? depotT : default;

        HideAllInspectors();
        SetOutlineable(machineRef);
        monorailDepotInspector.SetAlpha(1);

        // The depot labels are written here from the depot string set, not in the panel's Set.
        monorailDepotInspector.labels[0].text = MachineLangUtils.GetDepotStrings().EX1_2;
        monorailDepotInspector.labels[1].text = MachineLangUtils.GetDepotStrings().EX2_3;
        monorailDepotInspector.labels[2].text = MachineLangUtils.GetDepotStrings().EX3_4;
        monorailDepotInspector.labels[3].text = MachineLangUtils.GetDepotStrings().EX4_5;

        // The input inventory fills the to-send side and the output inventory fills the received
        // side.
        monorailDepotInspector.Set(depot.GetInputInventory(), depot.GetOutputInventory(), depot);

        InspectorItem inspectorSize = monorailDepotInspector;
        SetInspectorSize(inspectorSize.inspectorSize);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetChestInspected(GenericMachineInstanceRef machineRef)
    {
        var inst = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        // Direct cast: the reference must hold a ChestInstance.
        ChestInstance entin = (ChestInstance)inst;

        HideAllInspectors();
        SetOutlineable(machineRef);
        chestInspector.SetAlpha(1);


        chestInspector.Set(entin);

        SetInspectorSize(chestInspector.inspectorSize);

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetMiningInspected(GenericMachineInstanceRef machineRef)
    {
        HideAllInspectors();
        SetOutlineable(machineRef);
        drillInspector.SetAlpha(1);

        var entin = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";

        if (entin is DrillInstance drill)
        {
            drillInspector.SetInspector(drill);
            SetFuelStatus(drillInspector.machineStats.hasFuel, drillInspector.machineStats.curFuel);
            SetPowerStatus(drillInspector.machineStats.hasPower, drillInspector.machineStats.satisfaction);
        }
        if (entin is BlastDrillInstance blastDrill)
        {
            drillInspector.SetBlastDrillInspector(blastDrill.drillInstance);
            SetFuelStatus(drillInspector.machineStats.hasFuel, drillInspector.machineStats.curFuel);
            SetPowerStatus(drillInspector.machineStats.hasPower, drillInspector.machineStats.satisfaction);

        }
        SetInspectorSize(drillInspector.inspectorSize);
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetSmelterInspected(GenericMachineInstanceRef machineRef)
    {
        // Both strips are hidden first, so a non-smelter instance leaves them hidden; the status
        // calls below raise them again as needed.
        HideFuelStatus();
        HidePowerStatus();

        HideAllInspectors();
        SetOutlineable(machineRef);
        smelterInspector.SetAlpha(1);

        var entin = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        if (entin is SmelterInstance cur)
        {
            smelterInspector.Set(cur);

            // Fuel shown is the first resource in the fuel inventory.
            SetFuelStatus(cur.hasFuel, cur.GetFuelInventory().GetFirstResource());
            SetPowerStatus(cur.powerInfo.hasConnection, cur.powerInfo.powerSatisfaction);
        }
        SetInspectorSize(smelterInspector.inspectorSize);

    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetBlastSmelterInspected(GenericMachineInstanceRef machineRef)
    {
        HideFuelStatus();
        HidePowerStatus();
        HideAllInspectors();
        SetOutlineable(machineRef);

        blastSmelterInspector.SetAlpha(1);

        var entin = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        if (entin is BlastSmelterInstance cur)
        {
            blastSmelterInspector.Set(cur);

            // Fuel shown is built from the current fuel type and the lastFuel count rather than
            // from an inventory.
            SetFuelStatus(cur.hasFuel, new ResourceStack(cur.currentFuelInfo, cur.lastFuel));
            SetPowerStatus(cur.powerInfo.hasConnection, cur.powerInfo.powerSatisfaction);
        }
        SetInspectorSize(blastSmelterInspector.inspectorSize);

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetAssemblerInspector(GenericMachineInstanceRef machineRef){
        HideFuelStatus();
        HidePowerStatus();
        HideAllInspectors();
        SetOutlineable(machineRef);

        assemblerInspector.SetAlpha(1);

        var inst = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";

        assemblerInspector.Set((AssemblerInstance)inst);

        SetInspectorSize(assemblerInspector.inspectorSize);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetPlanterInspector(GenericMachineInstanceRef machineRef)
    {
        HideFuelStatus();
        HidePowerStatus();
        HideAllInspectors();
        SetOutlineable(machineRef);
        planterInspector.SetAlpha(1);
        var entin = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";

        if (entin is PlanterInstance planter)
        {
            planterInspector.UpdateSlots(ref planter);
        }
        else
        {
            // A non-planter instance passes the shared emptyPlant by ref, so the panel is filled
            // from that value.
            planterInspector.UpdateSlots(ref PlanterInstance.emptyPlant);
        }
        SetInspectorSize(planterInspector.inspectorSize);

    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetGeneratorInspected(GenericMachineInstanceRef machineRef)
    {
        HideFuelStatus();
        // The strips stay hidden for generators; the panel's own rows carry the fuel details.
        HidePowerStatus();
        HideAllInspectors();
        SetOutlineable(machineRef);

        generatorInspector.SetAlpha(1);

        var entin = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        if (entin is PowerGeneratorInstance crucible)
        {
            generatorInspector.Set(crucible);
        }
        SetInspectorSize(generatorInspector.inspectorSize);

    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetThresherInspected(GenericMachineInstanceRef machineRef)
    {
        HideFuelStatus();
        HidePowerStatus();
        HideAllInspectors();
        SetOutlineable(machineRef);

        thresherInspector.SetAlpha(1);

        var entin = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        if (entin is ThresherInstance crucible)
        {
            thresherInspector.Set(crucible);
        }
        SetInspectorSize(thresherInspector.inspectorSize);

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetMemoryTreeInspected(GenericMachineInstanceRef machineRef)
    {
        HideFuelStatus();
        HidePowerStatus();
        HideAllInspectors();
        SetOutlineable(machineRef);

        memorytreeInspector.SetAlpha(1);

        var entin = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        if (entin is MemoryTreeInstance crucible)
        {
            memorytreeInspector.Set(crucible);
        }
        SetInspectorSize(memorytreeInspector.inspectorSize);

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetWaterWheelInspected(GenericMachineInstanceRef machineRef)
    {
        HideFuelStatus();
        HidePowerStatus();
        HideAllInspectors();
        SetOutlineable(machineRef);

        waterWheelInspector.SetAlpha(1);

        var entin = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        if (entin is WaterWheelInstance crucible)
        {
            waterWheelInspector.Set(crucible);
        }
        SetInspectorSize(waterWheelInspector.inspectorSize);

    }

    public void SetSolarPanelInspected(GenericMachineInstanceRef machineRef)
    {
        HideFuelStatus();
        HidePowerStatus();
        HideAllInspectors();
        SetOutlineable(machineRef);

        solarPanelInspector.SetAlpha(1);


        var entin = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        if (entin is SolarPanelInstance curSolar)
        {
            // A panel counts as producing when it has a nearest entity. Both power figures are
            // rounded to whole numbers, so 47.6 shows 48.
            solarPanelInspector.Set(curSolar.nearestEntity != null, Mathf.RoundToInt(curSolar.distanceModdedPower), Mathf.RoundToInt(curSolar.powerInfo.maxSupply));
        }
        SetInspectorSize(solarPanelInspector.inspectorSize);
    }

    public void SetProductionTerminalInspected(GenericMachineInstanceRef machineRef)
    {
        HideFuelStatus();
        HidePowerStatus();
        HideAllInspectors();
        SetOutlineable(machineRef);
        researchStationInspector.SetAlpha(1);

        var entin = machineRef.GetReadonlyUntyped();
        title.text = $"{machineRef.builderInfo.displayName}";
        if (entin is ProductionTerminalInstance terminalInstance)
        {
            var curDef = terminalInstance.myDef;
            // The first argument is whether available energy meets the target, and it selects the
            // discovered view; rewards are drawn only when the terminal is discovered and that
            // check also passes.
            if (terminalInstance.beenDiscovered)
            {
                researchStationInspector.Set(terminalInstance.curEnergyAvailable >= terminalInstance.targetEnergyRequirement, curDef.discoveryReward.coreRewards);
            }
            else
            {
                researchStationInspector.Set(terminalInstance.curEnergyAvailable >= terminalInstance.targetEnergyRequirement);
            }
        }
        SetInspectorSize(researchStationInspector.inspectorSize);
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetDestructibleInspected(Frobbable frob)
    {
        HideFuelStatus();
        HidePowerStatus();
        HideAllInspectors();
        // Clearing and then setting moves the outline to the frob's own machine.
        ClearOutlineable();

        destructibleInspector.SetAlpha(1);
        SetOutlineable(frob.myMachineRef);

        var def = frob.myMachineRef.builderInfo;

        title.text = $"{def.displayName}";

        // Health is shown as 1 / 1 on a full green bar for an undamaged machine; a damaged one
        // hides the bar, since showHealthBar is the negation of isDamaged.
        destructibleInspector.SetHealthBar(!frob.myMachineRef.GetCommonInfo().isDamaged, frob.myMachineRef.GetCommonInfo().isDamaged ? 0 : 1, 1);
        SetInspectorSize(destructibleInspector.inspectorSize);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetScannableInspected(Frobbable frob)
    {
        HideFuelStatus();
        HidePowerStatus();
        HideAllInspectors();
        ClearOutlineable();

        ScannableData scanReport = frob.streamData.scannableData;
        Debug.Log("Getting");
        // Falls back to the default machine view when there is no scan data or its databank entry
        // has not been discovered; only discovered scannables get the scannable panel.
        if (scanReport == null || !GameState.instance.discoveredDatabankEntries.Contains(scanReport.onScanDatabankEntry))
        {
            SetDefaultMachineInspected(frob.myMachineRef);
            return;
        }
        Debug.Log("Success!");

        scannableInspector.SetAlpha(1);

        SetOutlineable(frob.myMachineRef);

        var def = frob.myMachineRef.builderInfo;

        title.text = $"{def.displayName}";

        SetInspectorSize(scannableInspector.inspectorSize);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void HideScannableInspector()
    {
        HideFuelStatus();
        HidePowerStatus();
        SetDefaultInspected("Not Hinted Yet...");
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetFrobbableInspected()
    {
    }



    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ClearInspected()
    {
        if (_lastOutlinedInstanceRef.IsValid())
        {
            MachineManager.instance.GetStreamedInstance(_lastOutlinedInstanceRef, out var outlineComponent);
            outlineComponent?.SetOutline(false);
        }

        inspecting = false;
        title.text = "Default show me an Icon here";
        HideAllInspectors();

        InspectorItem inspectorSize = defaultInspector;
        SetInspectorSize(inspectorSize.inspectorSize);

        _lastOutlinedInstanceRef = GenericMachineInstanceRef.INVALID_REFERENCE;
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetInspectorSize(Vector2 size)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetFuelStatus(bool hasFuel, in ResourceStack fuel)
    {
        if (fuel.count <= 0 || hasFuel == false)
        {
            HideFuelStatus();
            return;
        }
        powerAndFuelCG.alpha = 1;
        fuelCanvasGroup.alpha = 1;
        fuelOutCanvasGroup.alpha = 1;
        fuelSlot.SetSlot(fuel);
        var numFuelL = $"<color=#7398D1>{fuel.info.displayName}</color>\n{fuel.count}";
        fuelSlot.topText.text = numFuelL;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetPowerStatus(bool hasPower, float satisfaction)
    {
        powerAndFuelCG.alpha = 1;
        float amt = satisfaction;
        if (amt > 1) amt = 1;
        powerFill.fillAmount = amt;

        if (amt <= 0)
        {
            powerStatus.text = "";
            HidePowerStatus();
            return;
        }
        powerCanvasGroup.alpha = 1;
        powerFill.fillAmount = amt;
        // Hue 0.4 at full saturation, softened to 0.5 saturation at full power.
        powerStatus.color = Color.HSVToRGB(.4f, amt == 1 ? .5f : 1, 1f);
        powerStatus.text = $"{(amt < LOW_POWER_THRESHOLD ? $"Low Power {(amt * 100f).ToString("F0")}%" : amt == 1 ? "Has Power" : $"<color=#FFB66C>Weakened Power {(amt * 100).ToString("F0")}%</color>")}";
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void HidePowerStatus()
    {
        powerCanvasGroup.alpha = 0;

        if (fuelCanvasGroup.alpha == 0)
        {
            powerAndFuelCG.alpha = 0;
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void HideFuelStatus()
    {
        fuelCanvasGroup.alpha = 0;
        fuelOutCanvasGroup.alpha = 0;

        if (powerCanvasGroup.alpha == 0)
        {
            powerAndFuelCG.alpha = 0;
        }
    }
}
