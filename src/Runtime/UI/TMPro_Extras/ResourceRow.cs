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
}
