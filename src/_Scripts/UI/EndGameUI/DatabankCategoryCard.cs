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
}
