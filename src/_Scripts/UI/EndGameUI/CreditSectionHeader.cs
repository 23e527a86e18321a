/*
 * Holds a section title's RectTransform and text; headerYPadding is static, so every instance
 * shares it and Unity does not serialize it.
 */
using TMPro;
using UnityEngine;

public class CreditSectionHeader : MonoBehaviour {
    [SerializeField]
    public RectTransform myXFM;

    [SerializeField]
    public TextMeshProUGUI title;

    public static float headerYPadding;
}
