/*
 * Lists a thresher's output slot count, its first input stack and one row per output slot,
 * labelled from the thresher string set. The output row array and the EX4_6 strings need at least
 * as many entries as the output inventory has slots.
 */
using UnityEngine;
using TMPro;

public class ThresherInspector : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;

    public ResourceRow input;
    public ResourceRow[] output;
    public TextMeshProUGUI[] labels;
    public TextMeshProUGUI[] values;
    public void Set(ThresherInstance thresher)
    {
        int numSlots = thresher.GetOutputInventory().numSlots;
        labels[0].text = MachineLangUtils.GetThresherStrings(thresher.myDef).EX1_2;
        values[0].text = $"{numSlots} {MachineLangUtils.GetThresherStrings(thresher.myDef).EX2_3}";
        input.SetResourceRow(1, thresher.GetInputInventory().myStacks[0], MachineLangUtils.GetThresherStrings(thresher.myDef).EX3_5);

        int len = thresher.GetOutputInventory().numSlots;

        for (int i = 0; i < len; i++)
        {
            output[i].SetResourceRow(1, thresher.GetOutputInventory().myStacks[i], MachineLangUtils.GetThresherStrings(thresher.myDef).EX4_6[i]);
        }
    }
}
