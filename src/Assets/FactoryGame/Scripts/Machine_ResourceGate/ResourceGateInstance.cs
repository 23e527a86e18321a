/*
 * Tracks a resource gate that collects a fixed list of resource requirements, each entry counting
 * curCount up toward its quantity. SetConfig copies the configuration's requirement entries into
 * resourcesRequired. ValidateAddResources and AddResources route an incoming resource id to the
 * first matching entry that is not yet full. CheckForRequiredResources reports completion once
 * every entry is exactly full. interactionState (0, 1 or 2) controls which child objects SimUpdate
 * shows or hides, and MarkAsDiscovered moves it to 2. ProcessUpgrade separately grants the
 * configured upgrade to the player's inventory.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct ResourceGateInstance :
  IMachineInstance<ResourceGateInstance, ResourceGateDefinition>,
  IMachineInstance<ResourceGateInstance>,
  IUntypedMachineInstance
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public ResourceGateDefinition _myDef;
    /// <summary>
    /// One entry per requirement, filled by SetConfig. AddResources raises each entry's curCount
    /// until it equals quantity. An entry whose curCount equals quantity no longer accepts
    /// resources.
    /// </summary>
    public ProductionTerminalDefinition.ResourceRequirementData[] resourcesRequired;
    public GatedDoorConfiguration myConfig;
    /// <summary>
    /// Read as a level: above 0 means activated and above 1 means interacted with. SimUpdate acts
    /// on the values 0, 1 and 2, and MarkAsDiscovered sets 2.
    /// </summary>
    public int interactionState;
    public int configId;
    public ResourceGateDefinition myDef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this._myDef;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this._myDef = value;
        }
    }
    public FunctionContainerForMachineInstance<ResourceGateInstance> funcStruct
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.myDef.funcContainer;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref ResourceGateInstance inst) => ref inst.commonInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref ResourceGateInstance inst) => ref inst.gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref ResourceGateInstance inst) => ref inst.powerInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() => this.gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) => this.gridInfo = newGridInfo;

    /// <summary>
    /// One inventory, so ValidateAddResources rejects any inventoryIndex above 0.
    /// </summary>
    public int numInventories
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return 1;
        }
    }
    public float curEfficiency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return 1f;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        this.commonInfo.SetGameObjReference(obj);
    }
    public bool beenActivated
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.interactionState > 0;
        }
    }
    public bool beenInteractedWith
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.interactionState > 1;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {
        // State 0 shows children 4 and 2, and state 1 hides them. State 2 leaves them as last set
        // and hides child 1, so it runs again on every tick while in state 2. Values above 2
        // change nothing.
        if (this.interactionState == 0)
        {
            this.commonInfo.transform.GetChild(4).gameObject.SetActive(true);
            this.commonInfo.transform.GetChild(2).gameObject.SetActive(true);
        }
        else if (this.interactionState == 1)
        {
            this.commonInfo.transform.GetChild(4).gameObject.SetActive(false);
            this.commonInfo.transform.GetChild(2).gameObject.SetActive(false);
        }
        if (this.interactionState != 2)
            return;
        this.commonInfo.transform.GetChild(1).gameObject.SetActive(false);
    }

    /// <summary>
    /// Arrays are reference types, so after the copy resourcesRequired refers to the same array as
    /// the source and curCount changes made through either instance are seen by both.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in ResourceGateInstance src)
    {
        this.commonInfo = src.commonInfo;
        this.gridInfo = src.gridInfo;
        this.powerInfo = src.powerInfo;
        this._myDef = src._myDef;
        this.resourcesRequired = src.resourcesRequired;
        this.myConfig = src.myConfig;
        this.interactionState = src.interactionState;
        this.configId = src.configId;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInputInventory() => ref this.commonInfo.inventories[0];

    public StorageUser input
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return new StorageUser(this.commonInfo.CreateGenericRef(), 0);
        }
    }

    /// <summary>
    /// Rebuilt from resourcesRequired on every read, so it always reflects the current entries.
    /// </summary>
    public System.Collections.Generic.Dictionary<ResourceInfo, int> upgradeCostDict
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => ProductionTerminalDefinition.ResourceRequirementData.GetCostDict(resourcesRequired);
    }

    public string[] upgradeCostStrings
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => ProductionTerminalDefinition.ResourceRequirementData.GetCostStrings(resourcesRequired);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetConfig(GatedDoorConfiguration config)
    {
        this.myConfig = config;
        // A new array sized to the configuration's list, so the gate never holds the
        // configuration's own array object. Calling SetConfig again replaces the whole requirement
        // list.
        this.resourcesRequired = new ProductionTerminalDefinition.ResourceRequirementData[this.myConfig.resourceReqDataList.Length];
        for (int index = 0; index < this.resourcesRequired.Length; ++index)
            this.resourcesRequired[index] = this.myConfig.resourceReqDataList[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CheckForRequiredResources()
    {
        // Requires exact equality for each entry. An empty list passes at once, and each passing
        // call activates child 3 again.
        for (int index = 0; index < this.resourcesRequired.Length; ++index)
        {
            if (this.resourcesRequired[index].curCount != this.resourcesRequired[index].quantity)
                return false;
        }
        this.commonInfo.transform.GetChild(3).gameObject.SetActive(true);
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetCurCount(
        int index,
        out int resId,
        out int curCount,
        out int requiredCount)
    {
        // index must be within resourcesRequired, because indexing outside the array throws.
        resId = this.resourcesRequired[index].resType.uniqueId;
        curCount = this.resourcesRequired[index].curCount;
        requiredCount = this.resourcesRequired[index].quantity;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkAsDiscovered()
    {
        // Sets the state that makes SimUpdate hide child 1, and sends an update message so the
        // change is propagated.
        this.interactionState = 2;
        this.commonInfo.SendUpdateMessage();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessUpgrade()
    {
        // Nothing is granted unless the configuration asks for it and both upgradeData and its
        // tiered upgrade are present. The player then receives tiersToIncrease units of the
        // upgrade resource.
        if (!this.myConfig.playerReceivesUpgradeOnMeet)
            return;
        UpgradeData upgradeData = this.myConfig.upgradeData;
        if (upgradeData == null || upgradeData.tieredUpgrade.upgrade == null)
            return;
        UpgradeData upgradeData2 = this.myConfig.upgradeData;
        Player.instance.inventory.AddResources((ResourceInfo)upgradeData2.tieredUpgrade.upgrade, (int)upgradeData2.tiersToIncrease);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ValidateAddResources(
        ref ResourceGateInstance me,
        int resId,
        int inventoryIndex,
        out int slotNum,
        AddResourceValidationType validationType)
    {
        // slotNum becomes the index of the first requirement that matches resId and is still
        // short. It stays 0 when the call fails.
        slotNum = 0;
        // numInventories is 1, so the check is index > 0. Index 0 continues and index 1 returns
        // false.
        if (inventoryIndex > me.numInventories - 1)
            return false;
        for (int index = 0; index < me.resourcesRequired.Length; ++index)
        {
            ProductionTerminalDefinition.ResourceRequirementData resourceReqData = me.resourcesRequired[index];
            if (resId == resourceReqData.resType.uniqueId && resourceReqData.curCount != resourceReqData.quantity)
            {
                slotNum = index;
                return true;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(
        int resId,
        int inventoryIndex,
        out int slotNum,
        AddResourceValidationType validationType)
    {
        return ResourceGateInstance.ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AddResources(
        ref ResourceGateInstance me,
        int resId,
        out int remainder,
        int count = 1)
    {
        // When no matching entry is still short, the method returns false and remainder equals
        // count, meaning nothing was taken.
        remainder = count;
        for (int index = 0; index < me.resourcesRequired.Length; ++index)
        {
            ref ProductionTerminalDefinition.ResourceRequirementData resourceReqData = ref me.resourcesRequired[index];
            if (resId == resourceReqData.resType.uniqueId && resourceReqData.curCount != resourceReqData.quantity)
            {
                remainder = 0;
                // Stat panel registration is skipped while GameManager reports that it is
                // constructing. Registration at this point is paired with the unregister call made
                // when the entry fills.
                if (!GameManager.instance.isConstructing)
                    StatPanelHandler.main.RegisterToGate();
                // Adds one item per iteration. If count is 0 the loop does not run, and the method
                // returns true with remainder 0.
                for (int i = 0; i < count; ++i)
                {
                    ++resourceReqData.curCount;
                    // When the entry has a placement delay, only one item is taken per call. For
                    // example, count 5 gives curCount +1 and remainder 4.
                    if ((double)resourceReqData.delayBetweenResourceInPlacement != 0.0)
                    {
                        remainder = count - i - 1;
                        return true;
                    }
                    me.commonInfo.SendUpdateMessage();
                    // Worked case: quantity 10, curCount 8, count 5. At i=0 curCount becomes 9; at
                    // i=1 it becomes 10 and remainder = 5-1-1 = 3 is handed back.
                    if (resourceReqData.curCount == resourceReqData.quantity)
                    {
                        remainder = count - i - 1;
                        me.commonInfo.ResetState();
                        if (!GameManager.instance.isConstructing)
                            StatPanelHandler.main.UnregisterToGate();
                        return true;
                    }
                    // The entry is still short, so child 4 is shown.
                    me.commonInfo.transform.GetChild(4).gameObject.SetActive(true);
                }
                // Every item was absorbed without filling the entry, so remainder stays 0.
                return true;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count) => ResourceGateInstance.AddResources(ref this, resId, out remainder, count);

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<ResourceGateInstance>.CopyFrom(in ResourceGateInstance src) => this.CopyFrom(in src);
}
