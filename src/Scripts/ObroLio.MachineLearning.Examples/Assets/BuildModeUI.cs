using System.Runtime.CompilerServices;
using UnityEngine;

public class BuildModeUI : MonoBehaviour
{
    [SerializeField] private CanvasGroup background;
    [SerializeField] private CanvasGroup singlePlaceText;
    [SerializeField] private CanvasGroup multiPlaceText;

    public void Awake()
    {
        HideAll();
    }

    public void LateUpdate()
    {
        var pb = (ProceduralBuilder)GameState.s.builderMenu;
        var canvasGroup = pb.gridAlignDisabled == true || pb.deconstructOn ? multiPlaceText : singlePlaceText;

        float turnOnOff = pb.state == BuildMode.Active ? 1 : 0;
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
