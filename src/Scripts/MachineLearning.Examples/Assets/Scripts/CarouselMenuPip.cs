using System.Runtime.CompilerServices;
using UnityEngine;

public class CarouselMenuPip : MonoBehaviour
{
    [SerializeField] RectTransform _myXfm;
    [Space(10)]
    [SerializeField] CanvasGroup regularCG;
    [SerializeField] CanvasGroup grayedOutCG;
    [Space(10)]
    [SerializeField] CanvasGroup selectedCanvasGroup;

    public RectTransform myXfm
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _myXfm;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSelected(bool selected, bool grayedOut = false)
    {
        selectedCanvasGroup.alpha = selected ? 1f : 0f;
        regularCG.alpha = grayedOut ? 0f : 1f;
        grayedOutCG.alpha = grayedOut ? 1f : 0f;
    }
}
