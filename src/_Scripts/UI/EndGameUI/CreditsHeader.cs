/*
 * Holds an entry's transforms and its header and body texts, which CreditsMenu.Open fills. The
 * three static paddings are shared by every instance and are not serialized.
 */
using TMPro;
using UnityEngine;

public class CreditsHeader : MonoBehaviour {
    [SerializeField]
    public RectTransform myXFM;

    [SerializeField]
    public RectTransform headerXFM;

    [SerializeField]
    public RectTransform bodyXFM;

    [SerializeField]
    public TextMeshProUGUI headerText;

    [SerializeField]
    public TextMeshProUGUI bodyText;

    public static float headerYPadding;
    public static float bodyYPadding;
    public static float bottomDividerHeight;
}
