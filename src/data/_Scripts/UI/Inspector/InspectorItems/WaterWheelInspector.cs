/*
 * Writes a water wheel's base torque, its efficiency and a derived total into four label/value
 * pairs; efficiency fills two of the values.
 */
using UnityEngine;
using TMPro;

public class WaterWheelInspector : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;
    public TextMeshProUGUI[] labels;
    public TextMeshProUGUI[] values;
    public void Set(WaterWheelInstance wheel)
    {
        labels[0].text = MachineLangUtils.GetWaterWheelStrings(wheel.myDef).VAL1_1;
        labels[1].text = MachineLangUtils.GetWaterWheelStrings(wheel.myDef).VAL1_2;
        labels[2].text = MachineLangUtils.GetWaterWheelStrings(wheel.myDef).VAL2_1;
        labels[3].text = MachineLangUtils.GetWaterWheelStrings(wheel.myDef).VAL2_2;
        values[0].text = $"{wheel.myDef.torqueProduction:N0}";
        values[1].text = $"{wheel.curEfficiency}";
        // The total is torque times efficiency times five, formatted with thousands separators:
        // 200 torque at 0.5 efficiency shows 500.
        values[2].text = $"{wheel.myDef.torqueProduction * wheel.curEfficiency * 5f:N0}";
        values[3].text = $"{wheel.curEfficiency}";
    }
}
