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
        string resTarget = generator.def.generatorSettings.resourceDefinition;
        float per = generator.def.generatorSettings.percentPerRes;
        float maxAmtUse = generator.def.generatorSettings.maxUse;
        bool hasMod = generator.def.generatorSettings.hasModifier;
        float modAdder = generator.def.generatorSettings.modifierAdder;
        bool modApply = generator.curFuel.HasResource && generator.curFuel.resource.def.name == generator.def.generatorSettings.resourceApplicable;

        labels[0].text = MachineLangUtils.GetGeneratorStrings(generator.def).EX1_2;
        labels[1].text = MachineLangUtils.GetGeneratorStrings(generator.def).EX2_4;
        values[0].text = $"{resTarget}";
        values[1].text = $"{per}%, {maxAmtUse} Max";
        if (hasMod)
        {
            labels[2].text = $"{MachineLangUtils.GetGeneratorStrings(generator.def).EX3_1} {resTarget} {MachineLangUtils.GetGeneratorStrings(generator.def).EX3_2}";
            values[2].text = $"+{modAdder}%";
        }
        else
        {
            labels[2].text = MachineLangUtils.GetGeneratorStrings(generator.def).EX3_1;
            values[2].text = MachineLangUtils.GetGeneratorStrings(generator.def).EX3_2;
        }
        labels[3].text = MachineLangUtils.GetGeneratorStrings(generator.def).EX4_6;
        values[3].text = $"{generator.LastTimeUsed}";
    }
}
