/*
 * Shows a planter's grow slots as a plant sprite with a progress fill and a seconds-left label,
 * plus a power rating. PlanerInspectorSlot wraps the two images of one slot. PlanterInspectorItem
 * walks its slot widgets alongside timeLeftSlots by index, so timeLeftSlots must be at least as
 * long as planterSlots. A planter with no slot array has every widget cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

[Serializable]
public class PlanerInspectorSlot
{
    [SerializeField] public Image plantSprite;
    [SerializeField] public Image percentImage;
    public void SetSlot(Sprite plantSpr, float percentage)
    {
        plantSprite.enabled = true;
        percentImage.enabled = true;
        // The sprite is reassigned only when it differs from the one shown.
        if (plantSprite.sprite != plantSpr)
        {
            plantSprite.sprite = plantSpr;
        }

        // A full fill with no sprite hides the fill image; the fill amount is still written below.
        if (percentage == 1f && plantSpr == null)
        {
            percentImage.enabled = false;
        }

        percentImage.fillAmount = percentage;


    }

    public void ClearSlot()
    {
        if (plantSprite.sprite != null || plantSprite.enabled == true)
        {
            plantSprite.sprite = null;
            plantSprite.enabled = false;
        }

        percentImage.fillAmount = 0;
        percentImage.enabled = false;
    }


}
public class PlanterInspectorItem : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;
    [SerializeField] public List<PlanerInspectorSlot> planterSlots;
    [SerializeField] public List<TextMeshProUGUI> timeLeftSlots;
    public MachineStats machineStats;
    public void UpdateSlots(ref PlanterInstance curPlanter)
    {
        if (curPlanter.plantSlots == null)
        {
            for (int i = 0; i < planterSlots.Count; i++)
            {
                var curSlot = planterSlots[i];
                curSlot.ClearSlot();

                var curTimeLeftText = timeLeftSlots[i];
                curTimeLeftText.text = "";
            }
            return;
        }

        for (int i = 0; i < planterSlots.Count; i++)
        {
            var curSlot = planterSlots[i];
            var curTimeLeftText = timeLeftSlots[i];
            // Widgets beyond the planter's slot count read a default slot value.
            var invenSlot = i < curPlanter.plantSlots.Length ? curPlanter.plantSlots[i] : default;
            if (invenSlot.state == PlanterInstance.PlantState.Empty)
            {
                curSlot.ClearSlot();
                curTimeLeftText.text = "";
            }
            else
            {
                var plant = SaveState.GetResInfoFromId(invenSlot.plantId);
                var plantSprite = plant.sprite;
                // Time left is total growth minus progress, shown as whole seconds with rounding:
                // 30 total with 12.4 done shows 18s.
                TimeSpan timeLeft = TimeSpan.FromSeconds(invenSlot.totalGrowthDuration - invenSlot.growthProgress);
                curTimeLeftText.text = $"{timeLeft.TotalSeconds:0}s";
                curSlot.SetSlot(plantSprite, invenSlot.progress);

            }
        }
        // Uses the planter's adjusted power values rather than its raw power info.
        machineStats.SetSatisfactionRating(curPlanter.adjustedPowerSatisfaction, curPlanter.adjustedMaxPowerConsumption);
    }
}
