/*
 * Writes four label/value pairs for a power generator: its current fuel name, its duration and
 * maximum consumption, a bonus row, and the remaining power duration. The labels and values arrays
 * are indexed 0 to 3 and need at least four entries each.
 */
using UnityEngine;
using TMPro;

public class GeneratorInspectorItem : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;

    public TextMeshProUGUI[] labels;
    public TextMeshProUGUI[] values;
    public void Set(PowerGeneratorInstance generator)
    {
        ResourceStack fuelRes = generator.GetFuelInventory().GetFirstResource();
        // The null-conditional read means a generator with no current fuel interpolates as an
        // empty name.
        string resTarget = generator.currentFuelInfo?.displayName;
        float per = generator.myDef.powerDuration;
        float maxAmtUse = generator.myDef.fuelConsumptionRate;
        // A positive powerRatio turns row 2 into a bonus line that names the fuel; a ratio of 0.25
        // shows +25%. Otherwise row 2 shows the two plain strings.
        bool hasMod = generator.powerRatio > 0f;
        float modAdder = generator.powerRatio * 100f;
        bool modApply = fuelRes.count > 0 && fuelRes.id == generator.fuelType;

        labels[0].text = MachineLangUtils.GetGeneratorStrings(generator.myDef).EX1_2;
        labels[1].text = MachineLangUtils.GetGeneratorStrings(generator.myDef).EX2_4;
        values[0].text = $"{resTarget}";
        values[1].text = $"{per}%, {maxAmtUse} Max";
        if (hasMod)
        {
            labels[2].text = $"{MachineLangUtils.GetGeneratorStrings(generator.myDef).EX3_1} {resTarget} {MachineLangUtils.GetGeneratorStrings(generator.myDef).EX3_2}";
            values[2].text = $"+{modAdder}%";
        }
        else
        {
            labels[2].text = MachineLangUtils.GetGeneratorStrings(generator.myDef).EX3_1;
            values[2].text = MachineLangUtils.GetGeneratorStrings(generator.myDef).EX3_2;
        }
        labels[3].text = MachineLangUtils.GetGeneratorStrings(generator.myDef).EX4_6;
        values[3].text = $"{generator.curPowerDuration}";
    }
}
