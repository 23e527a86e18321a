/*
 * Holds one resource slot's icon, shortage icon, name and amount texts and shortage colour, plus a
 * resource reference and a needed count; it declares no methods.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConstructableResourceSlotUI : MonoBehaviour {
    [SerializeField]
    public Image resourceIcon;

    [SerializeField]
    public Image notEnoughResourcesIcon;

    [SerializeField]
    public TextMeshProUGUI resourceName;

    [SerializeField]
    public TextMeshProUGUI resourceAmount;

    [SerializeField]
    public Color notEnoughTextColor;

    public ResourceInfo resourceInfo;

    public int numNeeded;
}
