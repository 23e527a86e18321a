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
}
