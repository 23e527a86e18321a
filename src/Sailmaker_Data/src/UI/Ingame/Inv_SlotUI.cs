/*
 * Inventory slot view with a text label; selection sets the mask's alpha to 1, deselection to 0.
 */
using UnityEngine;

public class Inv_SlotUI : MonoBehaviour
{
    [SerializeField] public CanvasGroup selectedMask;
    [SerializeField] public TMPro.TextMeshProUGUI label;

    public void SetSelected(bool selected)
    {
        selectedMask.alpha = selected ? 1 : 0;
    }
}
