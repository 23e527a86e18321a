/*
 * Displays a databank category. Set stores the category and its name, SetParent picks the parent
 * or child colour and places the card, two methods swap the expand/collapse glyph, and
 * ResetAllParameters clears and hides the card. CreateView assigns only the transform, background
 * and two texts that these methods write.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DatabankCategoryCard : MouseInteraction {
    [SerializeField]
    public RectTransform xfm;

    [SerializeField]
    public Image background;

    [Header("Category Info")]
    [SerializeField]
    public TextMeshProUGUI categoryName;

    [SerializeField]
    public TextMeshProUGUI catPercentage;

    [Header("Selected Category UI")]
    [SerializeField]
    public CanvasGroup selectedCG;

    [SerializeField]
    public CanvasGroup hoverCG;

    [SerializeField]
    [Space(10f)]
    public Color parentColor;

    [SerializeField]
    public Color childColor;

    [SerializeField]
    [Space(10f)]
    public MouseInteraction expandCollapseButton;

    [SerializeField]
    public TextMeshProUGUI expandCollapseButtonText;

    [SerializeField]
    [Space(10f)]
    public CanvasGroup newGroup;

    public DatabankCategoryData _myCategory;

    public bool interactable;

    public void Set(DatabankCategoryData category) {
        _myCategory = category;
        // The category is kept twice, as _myCategory and in the inherited data field, and
        // ResetAllParameters clears both.
        data = category;
        categoryName.text = category.name;
    }

    /// <summary>
    /// This does not reparent the card; it only sets the background colour and the local position.
    /// </summary>
    public void SetParent(bool isParent, Vector3 position) {
        background.color = isParent ? parentColor : childColor;
        xfm.localPosition = position;
    }

    public void SetCollapsedSprite() {
        // Each text is a leading space followed by one glyph, so the arrow is text, not a sprite.
        expandCollapseButtonText.text = " \u25bc";
    }

    public void SetExpandedSprite() {
        expandCollapseButtonText.text = " \u25b2";
    }

    public void ResetAllParameters() {
        _myCategory = null;
        data = null;
        interactable = false;
        // Deactivation comes last, after the references and the interactable flag are cleared.
        gameObject.SetActive(false);
    }

    /// <summary>A category card's view as the databank's prefab held it: its background, name and collapse arrow.</summary>
    public static DatabankCategoryCard CreateView(Transform parent) {
        var card = UIMenu.CreatePart<DatabankCategoryCard>("DatabankCategoryCard", parent);
        card.xfm = card.gameObject.AddComponent<RectTransform>();
        card.background = card.gameObject.AddComponent<Image>();
        card.categoryName = UIMenu.CreatePart<TextMeshProUGUI>("Name", card.transform);
        card.expandCollapseButtonText = UIMenu.CreatePart<TextMeshProUGUI>("ExpandCollapse", card.transform);
        return card;
    }
}
