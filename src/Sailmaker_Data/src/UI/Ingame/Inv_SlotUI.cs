using UnityEngine;

public class Inv_SlotUI : MonoBehaviour
{
    [SerializeField] public CanvasGroup selectedMask;

    public void SetSelected(bool selected)
    {
        selectedMask.alpha = selected ? 1 : 0;
    }
}
