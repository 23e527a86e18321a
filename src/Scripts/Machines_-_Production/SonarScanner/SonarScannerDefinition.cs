/*
 * Defines sonar scanners and saves or loads the scanner's countdown through a small extra-data
 * block.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SonarScannerDefinition : MachineDefinition<SonarScannerInstance, SonarScannerDefinition>
{
  /// <summary>
  /// The inspector keeps this at 0 or above.
  /// </summary>
  [SerializeField
  , Min(0.0f)]
  public float radiusSpeed = 1f;

    public class ExtraSonarScannerSaveData
    {
        public float runTime;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType() => MachineTypeEnum.SonarScanner;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(
      ref SonarScannerInstance inst,
      ref SaveState.BuildableSaveData saveData)
    {
      var extraSonarScannerSaveData = new SonarScannerDefinition.ExtraSonarScannerSaveData();
      extraSonarScannerSaveData.runTime = inst.timeRunning;
      saveData.SetExtraData(extraSonarScannerSaveData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadStateData(
      ref SonarScannerInstance inst,
      in SaveState.BuildableSaveData saveData)
    {
      // When the save holds no extra data, timeRunning keeps its existing value.
      if (saveData.HasExtraData())
        inst.timeRunning = saveData.ConvertExtraData<SonarScannerDefinition.ExtraSonarScannerSaveData>().runTime;
    }
}
