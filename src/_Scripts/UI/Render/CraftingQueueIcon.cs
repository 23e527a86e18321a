/*
 * Holds an array of progress mask images, an icon and a quantity text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CraftingQueueIcon : MonoBehaviour {
    [SerializeField]
    public Image[] progressMasks;

    [SerializeField]
    public Image icon;

    [SerializeField]
    public TextMeshProUGUI quantityText;
}
