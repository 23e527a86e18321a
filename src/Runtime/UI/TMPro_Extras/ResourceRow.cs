using UnityEngine;

using TMPro;

using UnityEngine.UI;

/// <summary>
/// A single resource row used in the production terminal UI.
/// </summary>
public class ResourceRow : MonoBehaviour
{
    public TextMeshProUGUI label;
    public TextMeshProUGUI count;
    public InventoryResourceSlotUI resource;
    public TextMeshProUGUI speed;

    public void SetResourceRow(float progress, ResourceStack stack, string text, bool useNumbers = true)
    {
        label.text = text;
        // When useNumbers is false, both count and speed are set to empty text.
        count.text = useNumbers ? stack.count.ToString() : "";
        // "0.##" keeps at most two decimals and drops trailing zeros: 2 shows as 2, 1.5 as 1.5 and
        // 1.256 as 1.26.
        speed.text = useNumbers ? progress.ToString("0.##") : "";
        resource.SetSlot(stack);
    }
}
