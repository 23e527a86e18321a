/*
 * Switches between an undiscovered and a discovered view by alpha. When discovered and given a
 * reward list, it fills each core card from the matching research core definition.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ProductionTerminalInspectorItem : InspectorItem
{
  public override Vector2 inspectorSize => _inspectorSize;
  [SerializeField] public Vector2 _inspectorSize;
  [SerializeField] public CanvasGroup undiscoveredGroup;
  [SerializeField] public CanvasGroup discoveredGroup;
  [SerializeField] public CoreNeedCard[] coreSlots;
  public int numSlots => coreSlots.Length;

  public void Set(bool discovered, List<ProductionTerminalDefinition.CoreRewardData> rewards = null)
  {
    undiscoveredGroup.alpha = discovered ? 0 : 1;
    discoveredGroup.alpha = discovered ? 1 : 0;
    if (discovered && rewards != null)
    {
      var AppState = GameDefines.instance;
      for (int i = 0; i < coreSlots.Length; i++)
      {
        var coreSlot = coreSlots[i];
        // Rewards are read by card index, so the list needs at least one entry per card.
        var reward = rewards[i];
        // Finds the first resource that is a ResearchCoreDefinition of the reward's core type.
        var itemDef = AppState.resources.Find(res => res is ResearchCoreDefinition core && core.coreType == reward.coreType);
        coreSlot.UpdateValuesFromResource(itemDef, reward.quantity);
      }
    }
  }


}
