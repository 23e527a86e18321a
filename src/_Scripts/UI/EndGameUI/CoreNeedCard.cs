using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoreNeedCard : MonoBehaviour {
    [SerializeField]
    public CanvasGroup redCore;

    [SerializeField]
    public CanvasGroup blueCore;

    [SerializeField]
    public CanvasGroup greenCore;

    [SerializeField]
    public CanvasGroup magentaCore;

    [SerializeField]
    public CanvasGroup lemonCore;

    [SerializeField]
    public CanvasGroup ultravioletCore;

    [SerializeField]
    [Space(10f)]
    public TextMeshProUGUI amountText;

    [SerializeField]
    [Space(10f)]
    public TextMeshProUGUI totalText;

    [SerializeField]
    [Header("Colors")]
    public Color defaultTextColor;

    [SerializeField]
    public Color negativeTextColor;

    public void UpdateValuesFromResource(ResourceInfo resource, int amount) {
        ResearchCoreDefinition core = resource as ResearchCoreDefinition;
        redCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Red ? 1f : 0f;
        blueCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Blue ? 1f : 0f;
        greenCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Green ? 1f : 0f;
        magentaCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Magenta ? 1f : 0f;
        lemonCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Lemon ? 1f : 0f;
        ultravioletCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Ultraviolet ? 1f : 0f;
        amountText.text = amount.ToString();
        amountText.color = amount < 0 ? negativeTextColor : defaultTextColor;
    }
}
