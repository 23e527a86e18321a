/*
 * Shows whether a solar panel has a nearby entity and fills a bar with current over maximum
 * production, so 30 of 120 fills a quarter.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SolarPanelInspector : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;

    [SerializeField] public TextMeshProUGUI producingText;
    [SerializeField] public Image productionBar;
    public void Set(bool hasEntity, int curProduction, int maxProduction)
    {
        var sunProdStr = $"Yes! Producing {curProduction}/{maxProduction}E";

        var noSunProdStr = $"No Sun...";

        producingText.text = hasEntity ? sunProdStr : noSunProdStr;

        productionBar.fillAmount = (float)curProduction / (float)maxProduction;
    }
}
