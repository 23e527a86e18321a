/*
 * Shows a health bar with a current/max health label, or hides the whole bar through its mask
 * object when the caller asks for no bar.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DestructibleInspectorItem : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;

    [SerializeField] public Image destructibleHealthBar;
    [SerializeField] public TextMeshProUGUI destructibleHealthText;
    [SerializeField] public GameObject healthBarMask;

    public void SetHealthBar(bool showHealthBar, int curHealth, int maxHealth)
    {
        if (!showHealthBar)
        {
            healthBarMask.SetActive(false);
            return;
        }
        healthBarMask.SetActive(true);
        // The ratio sets both the fill and the colour, so a half-damaged target shows a half bar.
        float ratio = (float)curHealth / (float)maxHealth;
        destructibleHealthText.text = $"{curHealth} / {maxHealth}";

        destructibleHealthBar.fillAmount = ratio;
        // Hue runs from 0 (red) at zero health to 0.3 (green) at full health; a ratio of 0.5 gives
        // hue 0.15, with saturation and value fixed at 0.8.
        destructibleHealthBar.color = Color.HSVToRGB(ratio * .3f, .8f, .8f);
    }
}
