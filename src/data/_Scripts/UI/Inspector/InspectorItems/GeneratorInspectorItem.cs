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
        ResourceStack fuelRes = generator.curFuel;
        string resTarget = generator.myDef.generatorSettings.resourceDefinition;
        float per = generator.myDef.generatorSettings.percentPerRes;
        float maxAmtUse = generator.myDef.generatorSettings.maxUse;
        bool hasMod = generator.myDef.generatorSettings.hasModifier;
        float modAdder = generator.myDef.generatorSettings.modifierAdder;
        bool modApply = generator.curFuel.HasResource && generator.curFuel.resource.def.name == generator.myDef.generatorSettings.resourceApplicable;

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
        values[3].text = $"{generator.LastTimeUsed}";
    }
}
