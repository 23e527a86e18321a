/*
 * Shows one research core. UpdateValuesFromResource makes the matching one of six colour
 * CanvasGroups opaque and writes a signed amount, and CreateView builds the card's GameObject tree
 * in code. The groups start with CanvasGroup's default alpha of 1, so all six show until the first
 * update hides the five that don't match.
 */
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
        // A null resource, or one that isn't a ResearchCoreDefinition, gives null here, and then
        // every core group below is set to alpha 0.
        ResearchCoreDefinition core = resource as ResearchCoreDefinition;
        redCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Red ? 1f : 0f;
        blueCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Blue ? 1f : 0f;
        greenCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Green ? 1f : 0f;
        magentaCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Magenta ? 1f : 0f;
        lemonCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Lemon ? 1f : 0f;
        ultravioletCore.alpha = core != null && core.coreType == ResearchCoreDefinition.CoreType.Ultraviolet ? 1f : 0f;
        // Only amount is written here; totalText is left as it was. For example, a Blue core with
        // amount -3 sets blueCore to 1 and the rest to 0, and shows "-3" in negativeTextColor. An
        // amount of 0 uses defaultTextColor.
        amountText.text = amount.ToString();
        amountText.color = amount < 0 ? negativeTextColor : defaultTextColor;
    }

    /// <summary>A core card's view as the prefabs held it: a group per core colour and its amount and total texts.</summary>
    public static T CreateView<T>(Transform parent) where T : CoreNeedCard {
        var card = new GameObject(typeof(T).Name).AddComponent<T>();
        card.transform.SetParent(parent);
        // Local helper that creates one named child CanvasGroup under the card, so each of the six
        // colours gets its own object.
        CanvasGroup Core(string name) {
            var core = new GameObject(name).AddComponent<CanvasGroup>();
            core.transform.SetParent(card.transform);
            return core;
        }
        card.redCore = Core("Red");
        card.blueCore = Core("Blue");
        card.greenCore = Core("Green");
        card.magentaCore = Core("Magenta");
        card.lemonCore = Core("Lemon");
        card.ultravioletCore = Core("Ultraviolet");
        card.amountText = new GameObject("Amount").AddComponent<TextMeshProUGUI>();
        card.amountText.transform.SetParent(card.transform);
        card.totalText = new GameObject("Total").AddComponent<TextMeshProUGUI>();
        card.totalText.transform.SetParent(card.transform);
        return card;
    }
}
