/*
 * Lays out one tier of the tech tree and counts and looks up nodes across sibling tiers. Each
 * tier's nodes live in its own `nodes` list. Lookups by tier number go through
 * `GetComponentsInChildren<TechTreeTierUI>()` on this object. Unity returns this component first,
 * then descendant tiers in hierarchy order, and skips inactive objects. A tier number is therefore
 * an index into that array. It is only meaningful on the root tier object that
 * `TechTreeUI.CreateView` places on a category's "Tiers" transform.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeTierUI : MonoBehaviour
{
	public RectTransform xfm;

	[SerializeField]
	public TextMeshProUGUI titleText;

	[SerializeField]
	public Image titleBG;

	[SerializeField]
	public Sprite discoveredTitleBGSprite;

	[SerializeField]
	public Sprite undiscoveredTitleBGSprite;

	[Space(10f)]
	[SerializeField]
	public Image tierLine;

	[SerializeField]
	public Sprite discoveredTierLine;

	[SerializeField]
	public Sprite undiscoveredTierLine;

	[Space(10f)]
	[SerializeField]
	public CanvasGroup selectionHighlight;

	[SerializeField]
	public CanvasGroup cursorHighlight;

	[Space(10f)]
	[SerializeField]
	public List<TextMeshProUGUI> terminalNames;

	[SerializeField]
	public List<Image> terminalHighlightBGs;

	[SerializeField]
	public Color unlockedTerminalBGColor;

	[SerializeField]
	public Color lockedTerminalBGColor;

	[Space(10f)]
	[SerializeField]
	public Color unlockedTierTitleColor;

	[SerializeField]
	public Color lockedTierTitleColor;

	[Space(10f)]
	[SerializeField]
	public Color unlockedTerminalNameColor;

	[SerializeField]
	public Color lockedTerminalNameColor;

	[Header("Tier Hero Tech")]
	[SerializeField]
	public MouseInteraction heroTechMouseInteraction;

	[SerializeField]
	public CanvasGroup heroTechCG;

	[Space(10f)]
	[SerializeField]
	public Image heroTechImage;

	[SerializeField]
	public Image heroTechBGImage;

	[SerializeField]
	public CanvasGroup undiscoveredTierHeroTechCG;

	[SerializeField]
	public CanvasGroup discoveredTierHeroTechCG;

	[Space(10f)]
	[SerializeField]
	public Sprite discoveredBGSprite;

	[SerializeField]
	public Sprite undiscoveredBGSprite;

	[Space(10f)]
	[SerializeField]
	public Image tierBlockerUI;

	public Unlock heroTech;

	public TechTreeState.ResearchTier tier;

	public bool wasDiscovered;

	public Sprite unlockedTechHeroBackground;

	public List<TechTreeNode> nodes = new List<TechTreeNode>();

	public bool copperButtonActive;

	/// <summary>
	/// Counts this tier and every active descendant tier; inactive tier objects are left out and
	/// shift the later indices down.
	/// </summary>
	public int numTiers
	{
		get
		{
			return base.GetComponentsInChildren<TechTreeTierUI>().Length;
		}
	}

	/// <summary>
	/// Spawns the node under this tier's `xfm`. It runs `Init` before the node joins `nodes`, so
	/// the list order is the index order that `GetNode` uses.
	/// </summary>
	public void InstantiateElement(TechTreeGrid grid, TechTreeNode prefab, int unlockId)
	{
		TechTreeNode node = Object.Instantiate<TechTreeNode>(prefab, this.xfm);
		node.Init(grid, unlockId);
		this.nodes.Add(node);
	}

	/// <summary>
	/// Any out-of-range tier gives 0 instead of throwing. For example, with three active tiers,
	/// tier 3 or tier -1 returns 0.
	/// </summary>
	public int numElementsInTier(int tier)
	{
		if (tier < 0 || tier >= this.numTiers)
		{
			return 0;
		}
		return base.GetComponentsInChildren<TechTreeTierUI>()[tier].nodes.Count;
	}

	public bool HasAnyElements(int tier)
	{
		return this.numElementsInTier(tier) > 0;
	}

	/// <summary>
	/// The index check also rejects a bad tier, because `numElementsInTier` returns 0 for it and no
	/// index passes.
	/// </summary>
	public TechTreeNode GetNode(int tier, int index)
	{
		if (index < 0 || index >= this.numElementsInTier(tier))
		{
			return null;
		}
		return base.GetComponentsInChildren<TechTreeTierUI>()[tier].nodes[index];
	}

	/// <summary>
	/// Picks the tier's first or last node. For example, with 4 nodes and `isFirst` false it picks
	/// index 3; an empty tier returns null.
	/// </summary>
	public GameObject GetGameObjectForSelect(int tier, bool isFirst)
	{
		int num = this.numElementsInTier(tier);
		if (num == 0)
		{
			return null;
		}
		return this.GetNode(tier, isFirst ? 0 : (num - 1)).gameObject;
	}

	/// <summary>
	/// Only stores the flag that `CopperButtonActive` reads back.
	/// </summary>
	public void SetCopperButtonActive(bool active, bool playSound)
	{
		this.copperButtonActive = active;
	}

	public bool CopperButtonActive()
	{
		return this.copperButtonActive;
	}
}
