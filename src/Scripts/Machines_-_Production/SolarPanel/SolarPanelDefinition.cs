using System.Runtime.CompilerServices;
using UnityEngine;

public class SolarPanelDefinition : MachineDefinition<SolarPanelInstance, SolarPanelDefinition>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.SolarPanel;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBuild(
        MachineInstanceRef<SolarPanelInstance> instRef,
        in SaveState.BuildableSaveData saveData)
    {
        SolarEntityManager.main.updateRange = Mathf.RoundToInt((powerSupplyData.supplyRadius + (float)powerSupplyData.numBonusRadius * powerSupplyData.bonusRadiusPer) / 20f);
    }
}
