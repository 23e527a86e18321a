/*
 * Defines solar panels. It registers power callbacks that write and read powerInfo.maxSupply. On
 * build it creates an empty GameObject at the grid position and sets SolarEntityManager's
 * updateRange from the supply radius data.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SolarPanelDefinition : MachineDefinition<SolarPanelInstance, SolarPanelDefinition>
{
    [System.Serializable]
    public class PowerSupplyData
    {
        public float supplyRadius;
        public int numBonusRadius;
        public float bonusRadiusPer;
        /// <summary>
        /// SolarPanelInstance compares a SolarEntity's powerOutput with this value to decide
        /// whether the panel stays linked.
        /// </summary>
        public float minimumSupplyForConnection;
    }

    [System.Serializable]
    public class ObjectPlacementOverrides
    {
        public bool useXForward;
        public bool useYForward;
    }

    public PowerSupplyData powerSupplyData = new PowerSupplyData();
    public ObjectPlacementOverrides objectPlacementOverrides;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.SolarPanel;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<SolarPanelInstance> CreateResourceContainerImplementation()
    {
        return new FunctionContainerForMachineInstance<SolarPanelInstance>
        {
            setPowerSupplyData = (ref SolarPanelInstance me, float powerSupply) => me.powerInfo.maxSupply = powerSupply,
            getCurrentPowerSupplyOutput = (ref SolarPanelInstance me) => me.powerInfo.maxSupply
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBuild(
        MachineInstanceRef<SolarPanelInstance> instRef,
        in SaveState.BuildableSaveData saveData)
    {
        GameObject panel = new GameObject(name);
        panel.transform.position = instRef.GetGridInfo().worldGridPosition;
        instRef.Get().SetGameObjReference(panel);
        // updateRange = round((supplyRadius + numBonusRadius * bonusRadiusPer) / 20). For example,
        // 40 + 2*10 = 60 gives 3. Each build overwrites this shared value.
        SolarEntityManager.main.updateRange = Mathf.RoundToInt((powerSupplyData.supplyRadius + (float)powerSupplyData.numBonusRadius * powerSupplyData.bonusRadiusPer) / 20f);
    }
}
