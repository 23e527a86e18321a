/*
 * Asset describing a gated door: its display name, resource and energy requirements, and what
 * meeting them grants. GetCurrentCountSingles reports progress by summing one resource across
 * every live resource gate that uses this exact asset.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
[CreateAssetMenu(fileName = "GatedDoorConfiguration_", menuName = "Resources/Gated Door Configuration")]
public class GatedDoorConfiguration : UniqueIdScriptableObject
{
	public string displayName;

	public int[] reqQuantities;

	public ResourceInfo[] reqTypes;

	public List<Unlock> grantedTechs;

	public TechTreeState.ResearchTier unlockedTier;

	public int energyReqInMJ;

	/// <summary>
	/// Runtime-only value that Unity does not serialize into the asset.
	/// </summary>
	[System.NonSerialized]
	public int repairLevel;

	[System.NonSerialized]
	public bool PreviouslyActivatedQuickBarButton;

	[QuestMarker]
	public string completionQuestMarker;

	[QuestMarker]
	public string interactionQuestMarker;

	public ProductionTerminalDefinition.ResourceRequirementData[] resourceReqDataList;

	public bool playerReceivesUpgradeOnMeet;

	public UpgradeData upgradeData;

	public List<ResourceStack> outerBoxIngredIDs = new List<ResourceStack>();

	public List<ResourceStack> ingredNetworkResourceIDs = new List<ResourceStack>();

	public List<ResourceStack> ingredNetworkEliteResourceIDs = new List<ResourceStack>();

	public List<ResourceStack> ingredIDs = new List<ResourceStack>();

	public List<ResourceStack> eliteIngredIDs = new List<ResourceStack>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetCurrentCountSingles(int resId)
	{
		MachineInstanceList<ResourceGateInstance, ResourceGateDefinition> gates = MachineManager.instance.GetMachineList<ResourceGateInstance, ResourceGateDefinition>(MachineTypeEnum.ResourceGate);
		int count = 0;
		for (int i = 0; i < gates.curCount; i++)
		{
			if (gates.IsValidIndex(i) && gates.myInstances[i].myConfig == this)
			{
				count += gates.myInstances[i].GetInputInventory().GetResourceCount(resId);
			}
		}
		return count;
	}
}
