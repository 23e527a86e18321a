using System.Runtime.CompilerServices;

public partial struct SolarPanelInstance : IMachineInstance<SolarPanelInstance, SolarPanelDefinition>, IMachineInstance<SolarPanelInstance>, IUntypedMachineInstance
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public SolarPanelDefinition _myDef;
    public SolarEntity nearestEntity;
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
    public ref CommonMachineInfo GetCommonInfoRef(ref SolarPanelInstance inst) => ref this.commonInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref SolarPanelInstance inst) => ref this.gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref SolarPanelInstance inst) => ref this.powerInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() => this.gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) => this.gridInfo = newGridInfo;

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
        if (this.funcStruct.setPowerSupplyData == null || this.funcStruct.getCurrentPowerSupplyOutput == null)
            return;
        if (this.nearestEntity == null || (double)this.nearestEntity.powerSupply < (double)myDef.powerSupplyData.minimumSupplyForConnection)
        {
            if (this.IsMachineActivated())
            {
                this.SetMachineActivated(false);
            }
            this.nearestEntity = SolarPanelVisuals.FindNearestSolarEntity(this.commonInfo.selfTransform.position, out this.distanceModdedPower);
            this.RefreshSolarEntityHasPanel();
        }
        else
        {
            float distanceModdedPower;
            var nearestEntity = SolarPanelVisuals.FindNearestSolarEntity(this.commonInfo.selfTransform.position, out distanceModdedPower);
            distanceModdedPower *= 0.5f;
            if (this.nearestEntity != null && nearestEntity != this.nearestEntity)
            {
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
                this.nearestEntity = nearestEntity;
                this.distanceModdedPower = distanceModdedPower;
                this.RefreshSolarEntityHasPanel();
                if (!this.IsMachineActivated())
                {
                    this.SetMachineActivated(true);
                }
            }

            this.myDef.funcContainer.setPowerSupplyData(ref this, nearestEntity.powerSupply * this.distanceModdedPower);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<SolarPanelInstance>.CopyFrom(
      in SolarPanelInstance src)
    {
        this.CopyFrom(in src);
    }
}
