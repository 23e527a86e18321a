/*
 * One hotbar option: a row of toolbar slots, a text for its number and a canvas group for its
 * selected look. Set takes the number, its resources and whether it starts selected, which
 * defaults to false.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class HotbarChoiceUI : MonoBehaviour
{
    [SerializeField] public List<ToolbarSlotUI> slots;
    [SerializeField] public TextMeshProUGUI hotbarNumber;
    [SerializeField] public CanvasGroup selectedCG;

    public void Set(int hotbarNum, List<ResourceInfo> resources, bool selected = false)
    {
        
    }

    public void SetSelected(bool selected)
    {
        
    }
}
