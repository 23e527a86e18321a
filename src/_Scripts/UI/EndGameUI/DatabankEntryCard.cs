/*
 * Displays one databank entry. Set copies the entry's title, link and long description into three
 * texts, and ResetAllParameters clears the references and flags and hides the card. CreateView
 * creates exactly those three texts, so Set works on a code-built card.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DatabankEntryCard : MouseInteraction {
    public RectTransform rect;

    [SerializeField]
    [Space(10f)]
    public Image backdrop;

    [SerializeField]
    public CanvasGroup newIconCG;

    [SerializeField]
    public CanvasGroup selectedCG;

    [SerializeField]
    [Space(10f)]
    public TextMeshProUGUI entryTitleText;

    [SerializeField]
    public TextMeshProUGUI entryURL;

    [SerializeField]
    public TextMeshProUGUI entryDescText;

    [SerializeField]
    public RectTransform entryDescTextXfm;

    [SerializeField]
    [Space(10f)]
    public float bottomPadding;

    public DatabankEntryData _targetEntry;

    public bool selected;

    /// <summary>
    /// A serialized height that is set in the Inspector rather than measured from the texts here.
    /// </summary>
    [SerializeField]
    public float cardHeight;

    public bool interactable;

    public void Set(DatabankEntryData entry) {
        _targetEntry = entry;
        // As with the category card, the entry is stored both here and in the inherited data
        // field.
        data = entry;
        entryTitleText.text = entry.title;
        entryURL.text = entry.link;
        entryDescText.text = entry.longDescription;
    }

    public void ResetAllParameters() {
        _targetEntry = null;
        data = null;
        // Selection is cleared along with both references before the object is deactivated.
        selected = false;
        interactable = false;
        gameObject.SetActive(false);
    }

    /// <summary>An entry card's view as the databank's prefab held it: its title, link and description texts.</summary>
    public static DatabankEntryCard CreateView(Transform parent) {
        var card = UIMenu.CreatePart<DatabankEntryCard>("DatabankEntryCard", parent);
        card.entryTitleText = UIMenu.CreatePart<TextMeshProUGUI>("Title", card.transform);
        card.entryURL = UIMenu.CreatePart<TextMeshProUGUI>("Link", card.transform);
        card.entryDescText = UIMenu.CreatePart<TextMeshProUGUI>("Description", card.transform);
        return card;
    }
}
