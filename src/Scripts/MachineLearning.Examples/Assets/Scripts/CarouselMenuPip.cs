/*
 * Represents one pip in the carousel's row of menu indicators. It has three CanvasGroup layers
 * that are switched by alpha: a selection overlay, a regular face and a grayed-out face.
 * CreateView builds the same layer structure in code.
 */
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
        // The selection overlay does not depend on the face, so a pip can be both selected and
        // grayed out. CarouselUI, however, always passes false for grayedOut when it selects a
        // pip.
        selectedCanvasGroup.alpha = selected ? 1f : 0f;
        // The regular and grayed-out faces exclude each other: exactly one of them has alpha 1.
        regularCG.alpha = grayedOut ? 0f : 1f;
        grayedOutCG.alpha = grayedOut ? 1f : 0f;
    }

    /// <summary>A pip's view as the carousel's prefab held it.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static CarouselMenuPip CreateView(Transform parent)
    {
        var pip = new GameObject("MenuPip").AddComponent<CarouselMenuPip>();
        pip.transform.SetParent(parent);
        // Adding a RectTransform replaces the object's Transform; the child layers are parented
        // afterwards.
        pip._myXfm = pip.gameObject.AddComponent<RectTransform>();
        pip.regularCG = pip.gameObject.AddComponent<CanvasGroup>();
        pip.grayedOutCG = new GameObject("GrayedOut").AddComponent<CanvasGroup>();
        pip.selectedCanvasGroup = new GameObject("Selected").AddComponent<CanvasGroup>();
        pip.grayedOutCG.transform.SetParent(pip.transform);
        pip.selectedCanvasGroup.transform.SetParent(pip.transform);
        return pip;
    }
}
