/*
 * Fills three resource rows for a smelter: the recipe's first ingredient against progress, its
 * first output against the output inventory's total, and the current fuel against fuel left with
 * the per-use rate. With no target recipe, the first two rows get a null type and a zero quantity.
 */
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
        ResourceStack fuelRes = smelter.GetFuelInventory().GetFirstResource();
        ResourceInfo fuelResDef = fuelRes.count > 0 ? SaveState.GetResInfoFromId(fuelRes.id) : null;
        input.SetResourceRow(smelter.progress, new ResourceStack(smelter.targetRecipe?.ingTypes[0], smelter.targetRecipe?.ingQuantities[0] ?? 0), MachineLangUtils.GetSmelterStrings(smelter.myDef).EX1_2, true);
        output.SetResourceRow(smelter.GetOutputInventory().GetTotalResourceCount(), ResourceStack.CreateSimpleStack(smelter.targetRecipe?.outputTypes[0], smelter.targetRecipe?.outputQuantities[0] ?? 0), MachineLangUtils.GetSmelterStrings(smelter.myDef).EX2_4);
        fuel.SetResourceRow(smelter.fuelLeft, fuelRes, $"{MachineLangUtils.GetSmelterStrings(smelter.myDef).EX3_6}: {smelter.myDef.fuelConsumptionRate}/use", true);
    }
}
