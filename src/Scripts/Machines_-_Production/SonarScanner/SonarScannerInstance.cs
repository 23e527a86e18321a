/*
 * Runs periodic scans. SimUpdate counts timeRunning down by dt, and once it reaches 0 or below,
 * RunScan passes the scan radius and position to the setPointsOfInterestData callback and restarts
 * the countdown at 10 / radiusSpeed.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct SonarScannerInstance : IMachineInstance<SonarScannerInstance, SonarScannerDefinition>, IMachineInstance<SonarScannerInstance>, IUntypedMachineInstance
{
  public GridInfo gridInfo;
  public PowerInfo powerInfo;
  public CommonMachineInfo commonInfo;
  public SonarScannerDefinition _myDef;
  /// <summary>
  /// Countdown until the next scan, reduced by dt each tick.
  /// </summary>
  public float timeRunning;
  public float radiusSpeed;
  public SonarScannerDefinition myDef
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
  public FunctionContainerForMachineInstance<SonarScannerInstance> funcStruct
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return this.myDef.funcContainer;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public ref CommonMachineInfo GetCommonInfoRef(ref SonarScannerInstance inst) => ref inst.commonInfo;

  [MethodImpl(MethodImplOptions.NoInlining)]
  public ref GridInfo GetGridInfoRef(ref SonarScannerInstance inst) => ref inst.gridInfo;

  [MethodImpl(MethodImplOptions.NoInlining)]
  public ref PowerInfo GetPowerInfoRef(ref SonarScannerInstance inst) => ref inst.powerInfo;

  [MethodImpl(MethodImplOptions.NoInlining)]
  public GridInfo GetMyGridInfo() => this.gridInfo;

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void SetMyGridInfo(GridInfo newGridInfo) => this.gridInfo = newGridInfo;

  public int numInventories
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      // -1 means the scanner has no inventories.
      return -1;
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

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in SonarScannerInstance src)
    {
      this.commonInfo = src.commonInfo;
      this.gridInfo = src.gridInfo;
      this.powerInfo = src.powerInfo;
      this._myDef = src._myDef;
      this.timeRunning = src.timeRunning;
      this.radiusSpeed = src.radiusSpeed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {
      // A scan happens on the first tick after the countdown reaches 0 or below, not on the tick
      // it crosses 0.
      if ((double) this.timeRunning > 0.0)
        this.timeRunning -= dt;
      else
        this.RunScan();
    }

    /// <summary>
    /// Radius = MAX_SCALE_SIZE / radiusSpeed, for example 10 / 2 = 5. Because the math is floating
    /// point, a radiusSpeed of 0 gives infinity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetScanRadius() => (float) (1.0 / (double)this.radiusSpeed * (double)SonarScannerVisuals.MAX_SCALE_SIZE);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunScan()
    {
      // Nothing is sent when no callback is registered, but the timer is reset either way.
      this.myDef.funcContainer.setPointsOfInterestData?.Invoke(ref this, this.GetScanRadius(), this.commonInfo.transform.position);
      // For example, a radiusSpeed of 2 restarts the countdown at 5.
      this.timeRunning = 1f / this.radiusSpeed * 10f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsMachineActivated() => this.commonInfo.showAsOn;

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<SonarScannerInstance>.CopyFrom(
      in SonarScannerInstance src)
    {
      this.CopyFrom(in src);
    }
}
