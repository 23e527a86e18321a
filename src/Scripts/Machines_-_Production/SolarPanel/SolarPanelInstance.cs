/*
 * Links a panel to the nearest SolarEntity in range and sets the panel's supply to that entity's
 * output times a distance factor. When the panel is unlinked, or its entity's output is below the
 * minimum, SimUpdate switches the panel off and searches again, with no supply written that tick.
 * While linked, it searches each tick, halves the new factor, and switches entities only when the
 * candidate's factor is higher. It then writes the supply. The panel's id is recorded in the
 * entity's connectedPanels, and curEfficiency reports the factor while the panel is on.
 */
using System.Runtime.CompilerServices;

public partial struct SolarPanelInstance : IMachineInstance<SolarPanelInstance, SolarPanelDefinition>, IMachineInstance<SolarPanelInstance>, IUntypedMachineInstance
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public SolarPanelDefinition _myDef;
    public SolarEntity nearestEntity;
    /// <summary>
    /// Distance factor in [0, 1] from FindNearestSolarEntity. It is halved on the linked path
    /// before being stored.
    /// </summary>
    public float distanceModdedPower;

    public SolarPanelDefinition myDef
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
    public FunctionContainerForMachineInstance<SolarPanelInstance> funcStruct
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.myDef.funcContainer;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref SolarPanelInstance inst) => ref inst.commonInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref SolarPanelInstance inst) => ref inst.gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref SolarPanelInstance inst) => ref inst.powerInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() => this.gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) => this.gridInfo = newGridInfo;

    public int numInventories
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // -1 means the panel has no inventories.
            return -1;
        }
    }
    public float curEfficiency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // 0 while the panel is shown as off, otherwise the stored distance factor.
            return this.IsMachineActivated() ? this.distanceModdedPower : 0f;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsMachineActivated() => this.commonInfo.showAsOn;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMachineActivated(bool activated) => this.commonInfo.showAsOn = activated;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshSolarEntityHasPanel()
    {
        // Called on every linked tick that keeps the same entity, so the id is passed to
        // connectedPanels.Add each time.
        if (this.nearestEntity != null)
            this.nearestEntity.connectedPanels.Add(this.commonInfo.instanceId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveSolarEntityPanel()
    {
        if (this.nearestEntity != null)
            this.nearestEntity.connectedPanels.Remove(this.commonInfo.instanceId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(UnityEngine.GameObject obj)
    {
        this.commonInfo.SetGameObjReference(obj);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in SolarPanelInstance src)
    {
        this.commonInfo = src.commonInfo;
        this.gridInfo = src.gridInfo;
        this.powerInfo = src.powerInfo;
        this._myDef = src._myDef;
        this.nearestEntity = src.nearestEntity;
        this.distanceModdedPower = src.distanceModdedPower;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {
        // Both callbacks are needed. SolarPanelDefinition supplies both.
        if (this.funcStruct.setPowerSupplyData == null || this.funcStruct.getCurrentPowerSupplyOutput == null)
            return;
        if (this.nearestEntity == null || (double)this.nearestEntity.powerOutput < (double)myDef.powerSupplyData.minimumSupplyForConnection)
        {
            if (this.IsMachineActivated())
            {
                this.SetMachineActivated(false);
            }
            // The search may return null, and this factor is stored without halving. On this path
            // the panel stays off until a later tick finds a strong enough entity.
            this.nearestEntity = SolarPanelVisuals.FindNearestSolarEntity(this.commonInfo.transform.position, out this.distanceModdedPower);
            this.RefreshSolarEntityHasPanel();
        }
        else
        {
            float distanceModdedPower;
            var nearestEntity = SolarPanelVisuals.FindNearestSolarEntity(this.commonInfo.transform.position, out distanceModdedPower);
            // The candidate's factor is halved to match the stored, halved value.
            distanceModdedPower *= 0.5f;
            if (this.nearestEntity != null && nearestEntity != this.nearestEntity)
            {
                // Switches only when the candidate is better. For example, a stored 0.3 and a
                // candidate 0.4 cause a switch, while a candidate 0.2 keeps the old entity and
                // factor.
                if (distanceModdedPower > this.distanceModdedPower)
                {
                    this.RemoveSolarEntityPanel();
                    this.nearestEntity = nearestEntity;
                    this.distanceModdedPower = distanceModdedPower;
                    this.RefreshSolarEntityHasPanel();
                    this.SetMachineActivated(true);
                }
            }
            else
            {
                // The search found the current entity again, so only its factor is refreshed.
                this.nearestEntity = nearestEntity;
                this.distanceModdedPower = distanceModdedPower;
                this.RefreshSolarEntityHasPanel();
                if (!this.IsMachineActivated())
                {
                    this.SetMachineActivated(true);
                }
            }

            // Supply = entity output * factor, for example 100 * 0.3 = 30.
            this.myDef.funcContainer.setPowerSupplyData(ref this, this.nearestEntity.powerOutput * this.distanceModdedPower);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<SolarPanelInstance>.CopyFrom(
      in SolarPanelInstance src)
    {
        this.CopyFrom(in src);
    }
}
