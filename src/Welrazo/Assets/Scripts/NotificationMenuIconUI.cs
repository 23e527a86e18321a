/*
 * Shows one icon in a strip of menu shortcuts. Set fills it from a CarouselMenu's short key and
 * icon. SetNormal, SetHighlighted and SetDisabled switch its look by changing canvas-group alphas
 * and tint colours, and SetNotificationCount shows a numbered badge.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class NotificationMenuIconUI : MonoBehaviour
{
    public RectTransform xfm;
    public CanvasGroup canvasGroup;

    [Space(10)]
    [SerializeField] public CanvasGroup badgeCG;
    [SerializeField] public CanvasGroup keyTextCG;

    [Space(10)]
    [SerializeField] public CanvasGroup bgNormalCG;
    [SerializeField] public CanvasGroup bgHighlightCG;
    [SerializeField] public CanvasGroup bgInactiveCG;

    [Space(10)]
    [SerializeField] public TextMeshProUGUI keyText;
    [SerializeField] public TextMeshProUGUI countText;

    [Space(10)]
    [SerializeField] public Image icon;
    [SerializeField] public Image topBar;


    [Space(10)]
    [SerializeField] public Color normalColor;
    [SerializeField] public Color normalTopBarColor;

    [Space(10)]
    [SerializeField] public Color highlightedIconColor;
    [SerializeField] public Color highlightedTextColor;

    [Space(10)]
    [SerializeField] public Color disabledColor;

    public bool isDisabled = false;
    /// <summary>
    /// Starts at -1 so the first call with any other count, including 0, updates the badge.
    /// </summary>
    public int prevCount = -1;


    public void Set(CarouselMenu menu)
    {
        keyText.text = menu.shortKey;
        keyTextCG.alpha = 1;

        icon.sprite = menu.menuIcon;
    }

    public void SetNotificationCount(int count)
    {
        // Repeated counts return early, so the badge and its text are only touched when the number
        // changes.
        if (count == prevCount) return;

        // The badge is hidden for zero or negative counts, but the text is still updated; a count
        // of 3 shows "3".
        badgeCG.alpha = count <= 0 ? 0f : 1f;
        countText.text = "" + count;

        prevCount = count;
    }

    public void SetKBInputText(string newInputString)
    {
        keyText.text = newInputString;
    }

    public void SetNormal()
    {
        bgNormalCG.alpha = 1;
        bgHighlightCG.alpha = 0;

        icon.color = normalColor;
        keyText.color = disabledColor;
    }

    public void SetHighlighted()
    {
        bgNormalCG.alpha = 0;
        bgHighlightCG.alpha = 1;

        icon.color = highlightedIconColor;
        keyText.color = highlightedTextColor;
    }

    public void SetDisabled(bool disable)
    {
        isDisabled = disable;

        // Disabling hides the key text and shows the inactive background, and leaves the normal
        // and highlight backgrounds as they were.
        keyTextCG.alpha = isDisabled ? 0 : 1;
        bgInactiveCG.alpha = isDisabled ? 1 : 0;

        icon.color = disabledColor;
    }
}
