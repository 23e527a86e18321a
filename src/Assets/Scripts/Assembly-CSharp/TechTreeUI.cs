using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeUI : CarouselMenu
{
	public static TechTreeUI instance;

	public void Awake()
	{
		instance = this;
	}

	public const int TOTAL_PTS_TO_SHOW = 6;

	[SerializeField]
	public TextMeshProUGUI categoryTitle;

	[SerializeField]
	public TextMeshProUGUI prevCategoryTitle;

	[SerializeField]
	public TextMeshProUGUI nextCategoryTitle;

	[Space(10f)]
	[SerializeField]
	public TechTreeSidebar sidebarUI;

	[SerializeField]
	public TechTreeGrid gridUI;

	[Header("Tiers")]
	[SerializeField]
	public RectTransform tierContainer;

	[SerializeField]
	public TechTreeTierUI tierUIPrefab;

	[SerializeField]
	public RectTransform bottomBar;

	public List<TechTreeTierUI> tierUiList;

	[Header("Category Buttons")]
	[SerializeField]
	public TechTreeCategoryButton categoryButtonPrefab;

	public List<TechTreeCategoryButton> cachedButtons;

	[SerializeField]
	public RectTransform categoryButtonParent;

	[Header("Quick Scroll Buttons")]
	[SerializeField]
	public TechTreeQuickScrollButton quickScrollButtonPrefab;

	public List<TechTreeQuickScrollButton> cachedQuickScrollButtons;

	[SerializeField]
	public RectTransform quickScrollButtonParent;

	[Header("Production Terminal Groups")]
	[SerializeField]
	public GameObject productionTerminalGroupPrefab;

	public List<GameObject> cachedPTGroups;

	public Dictionary<TechTreeState.ResearchTier, float> cachedResearchTiersAndHeight;

	[SerializeField]
	public RectTransform productionTerinalGroupParent;

	[Header("Bottom Bar Info")]
	[SerializeField]
	public List<ResearchCoreDefinition.CoreType> coreTypesToDisplay;

	public HashSet<ResearchCoreDefinition.CoreType> createdCoreCards;

	[SerializeField]
	public CoreNeedCard corePrefab;

	[SerializeField]
	public RectTransform coreParent;

	public List<CoreNeedCard> activeCoreCards;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI storedPowerText;

	[SerializeField]
	public TextMeshProUGUI productionPowerText;

	[SerializeField]
	public Image powerUseFill;

	[Header("Recommended Techs info")]
	[SerializeField]
	public CanvasGroup recTechsCG;

	[SerializeField]
	public CanvasGroup noRecsCG;

	[SerializeField]
	public List<RecommendedTech> recTechs;

	[Header("Controller Button Prompts")]
	[SerializeField]
	public ButtonPromptUI prevControllerPrompt;

	[SerializeField]
	public ButtonPromptUI nextControllerPrompt;

	[SerializeField]
	public ButtonPromptUI activateTechPrompt;

	[SerializeField]
	public ButtonPromptUI exitMenuControllerPrompt;

	[Header("Dependency Lines")]
	[SerializeField]
	public Color dependencyColorDefault;

	[SerializeField]
	public Color dependencyColorHighlight;

	[Header("Tutorial Hero Tech")]
	[SerializeField]
	public Unlock tutorialHeroUnlock;

	public bool _hasInit;

	public Dictionary<int, TechTreePTGroup> _ptsToUIGroup;

	public bool _isScrollable;

	public TechTreeMinimap minimapInsideView;

	public bool _isCursorOverNode;

	public void SetCursorImage(bool overNode)
	{
		_isCursorOverNode = overNode;
	}

	public void RefreshState()
	{
		gridUI.RefreshActivateDeactivateButtons();
		sidebarUI.SetUnlock(sidebarUI.CurrentUnlock);
		SoftRefresh();
	}

	public void OnUnlockPurchaseAction(int unlockId)
	{
		if (TechTreeState.instance.IsUnlockActive(unlockId))
		{
			TechTreeState.instance.TryDeactivateTech(unlockId);
		}
		else
		{
			TechTreeState.instance.TryResearchTech(unlockId);
		}
		RefreshState();
	}

	public void SelectQuickScrollBar()
	{
		foreach (TechTreeQuickScrollButton button in cachedQuickScrollButtons)
		{
			if (button.CanSelect())
			{
				button.SelectButton(true);
				gridUI._isNavigatingQuickBar = true;
				gridUI._cursorToReturnToFromQuickBar = gridUI._lastCursor;
				return;
			}
		}
	}

	public void UpdateProductionTerminalNameDisplay(TechTreeQuickScrollButton button)
	{
		categoryTitle.text = button.isMysteryPt ? TechTreeQuickScrollButton.MYSTERY_PT_STRING : button.ptConfig.displayName;
	}

	public void ScrollGridToTier(TechTreeState.ResearchTier tier, bool isSingular, bool center)
	{
		int num = isSingular ? 2 : 3;
		gridUI.StartCoroutine(gridUI.AutoScrollToTarget(tier.ToIndex() / ((float)(gridUI.numTiers - num) - 0.001f), center));
	}

	public override void ProcessInput()
	{
		if (ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.UI_Cancel))
		{
			Close(true);
		}
	}

	public override void SoftRefresh()
	{
		bool hasRecommendations = recTechs.Exists(recTech => recTech.gameObject.activeSelf);
		recTechsCG.alpha = hasRecommendations ? 1f : 0f;
		noRecsCG.alpha = hasRecommendations ? 0f : 1f;
	}
}
