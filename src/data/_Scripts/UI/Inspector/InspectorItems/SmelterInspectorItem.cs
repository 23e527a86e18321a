using UnityEngine;
using TMPro;

public class SmelterInspectorItem : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;

    public ResourceRow input;
    public ResourceRow output;
    public ResourceRow fuel;
    public void Set(SmelterInstance smelter)
    {
        ResourceStack fuelRes = smelter.crafter.GetFuel();
        Resource fuelResDef = fuelRes.HasResource ? fuelRes.Resource : null;
        input.SetResourceRow(smelter.crafter.CurrentCraftProgress, smelter.crafter.CurrentRecipe.input, MachineLangUtils.GetSmelterStrings(smelter.myDef).EX1_2, SmNumFormat.Vals);
        output.SetResourceRow(smelter.crafter.curProcessed, ResourceStack.CreateSimpleStack(smelter.crafter.CurrentRecipe.output, smelter.aoeOutput), MachineLangUtils.GetSmelterStrings(smelter.myDef).EX2_4);
        fuel.SetResourceRow(smelter.fuelSatisfied, fuelRes, $"{MachineLangUtils.GetSmelterStrings(smelter.myDef).EX3_6}: {smelter.crafter.maxFuelPerCraft}/use", SmNumFormat.FuelDiv);
    }
}
