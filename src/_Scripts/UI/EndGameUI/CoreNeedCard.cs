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
}
