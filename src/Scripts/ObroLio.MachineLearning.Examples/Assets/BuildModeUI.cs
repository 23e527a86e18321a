/*
 * Shows the build mode hints: a background that fades in while the player has a builder, and one
 * of two text panels. Awake registers _instance and hides everything. Each LateUpdate then shows
 * the multi-place text when the current builder lacks grid-aligned mode or erase mode is on, and
 * the single-place text otherwise.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BuildModeUI : MonoBehaviour
{
    [SerializeField] private CanvasGroup background;
    [SerializeField] private CanvasGroup singlePlaceText;
    [SerializeField] private CanvasGroup multiPlaceText;

    public static BuildModeUI _instance;
    public int currentStructure;

    public void Awake()
    {
        _instance = this;
        HideAll();
    }

    public void LateUpdate()
    {
        var pb = Player.instance.builder.CurrentBuilder;
        var canvasGroup = pb.HasGridAlignedMode() == false || Player.instance.builder.InEraseMode ? multiPlaceText : singlePlaceText;

        float turnOnOff = Player.instance.builder.HasBuilder ? 1 : 0;
        // The background fades at 2 alpha units per second, so a full fade takes half a second;
        // the text panels switch instantly.
        background.alpha = Mathf.MoveTowards(background.alpha, turnOnOff, Time.deltaTime * 2f);
        singlePlaceText.alpha = canvasGroup == singlePlaceText ? 1f : 0f;
        multiPlaceText.alpha = canvasGroup == multiPlaceText ? 1f : 0f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HideAll()
    {
        background.alpha = 0f;
        singlePlaceText.alpha = 0f;
        multiPlaceText.alpha = 0f;
    }
}
