/*
 * Asset describing a production terminal: a display name, gated door tiers, the unlocks and
 * research tier granted on discovery, a manual-feeding switch, and the tech tree colors and hero
 * sprite.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[CreateAssetMenu(fileName = "ProdTerminalConfig_", menuName = "Resources/Prod Terminal Config")]
public class ProdTerminalConfig : UniqueIdScriptableObject {
	public string displayName;
	public List<GatedDoorConfiguration> tiers;
	public List<Unlock> discoveryGrantedUnlocks;
	public TechTreeState.ResearchTier discoveryGrantedTier;
	public bool disableManualFeeding;
	/// <summary>
	/// NonSerialized, so the primary terminal reference is set at runtime and never saved with the
	/// asset.
	/// </summary>
	[NonSerialized] public MachineInstanceRef<ProductionTerminalInstance> primary;

	[Header("UI")]
	[Tooltip("Tech Tree - Right PT button background")]
	public Color TechTreeButtonBackground;
	[Tooltip("Tech Tree - Right PT button outline")]
	public Color TechTreeButtonOutline;
	[Tooltip("Tech Tree - Background of sections for this production terminal")]
	public Color TechTreeSectionBackground;
	[Tooltip("Tech Tree - Background image for each hero tech (left of the tech tree)")]
	public Sprite UnlockedHeroTechBackground;
}
