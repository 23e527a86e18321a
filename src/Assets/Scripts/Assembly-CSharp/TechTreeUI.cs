/*
 * Runs the tech tree menu as a scene-wide singleton over a `TechTreeGrid`, a `TechTreeSidebar` and
 * the recommendation panels. `Open` calls the base menu, then `Init`, then `RefreshState`. `Init`
 * rebuilds the grid only when `TechTreeState`'s current tier has changed since the last build.
 * Purchase, submit and cancel input feed back into `TechTreeState` and then repaint every node,
 * the grid's buttons and selection, the sidebar and the recommendation panels. `CreateView` builds
 * the whole hierarchy in code, including the inactive category and node prefabs the grid clones.
 */
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeUI : CarouselMenu
{
	/// <summary>
	/// Set in `Awake`, so the last `TechTreeUI` to wake is the one other code reaches.
	/// </summary>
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

	public TechTreeState.ResearchTier _initTier;

	/// <summary>
	/// Maps an integer key to its production-terminal group UI.
	/// </summary>
	public Dictionary<int, TechTreePTGroup> _ptsToUIGroup;

	public bool _isScrollable;

	public TechTreeMinimap minimapInsideView;

	/// <summary>
	/// Only recorded here by `SetCursorImage`.
	/// </summary>
	public bool _isCursorOverNode;

	public void SetCursorImage(bool overNode)
	{
		_isCursorOverNode = overNode;
	}

	/// <summary>
	/// Pushes the current `TechTreeState` out to the UI. The `true` argument includes inactive
	/// nodes, so nodes in hidden categories refresh too. Re-applying the grid's last selection and
	/// the sidebar's current unlock makes both re-read the new state without moving the selection.
	/// </summary>
	public void RefreshState()
	{
		foreach (TechTreeNode node in gridUI.GetComponentsInChildren<TechTreeNode>(true)) node.RefreshState();
		gridUI.HandleSelectionChange(gridUI._lastSelection);
		gridUI.RefreshActivateDeactivateButtons();
		sidebarUI.SetUnlock(sidebarUI.CurrentUnlock);
		SoftRefresh();
	}

	/// <summary>
	/// A single action toggles the tech: an active tech is deactivated, anything else is
	/// researched. The `Try` results are not checked, so the refresh always runs and shows whatever
	/// state resulted.
	/// </summary>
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

	/// <summary>
	/// Selects the first selectable quick-scroll button in cache order. It remembers the grid
	/// cursor so navigation can return there when the quick bar is left. If no button can be
	/// selected, nothing changes.
	/// </summary>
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

	/// <summary>
	/// Converts the tier into a normalized scroll target: its index divided by `(numTiers - 2 or 3)
	/// - 0.001`. For example, with 8 tiers and `isSingular` false the divisor is 4.999. Tier index
	/// 2 then gives about 0.40, and index 5 gives just over 1. The coroutine runs on `gridUI`, so
	/// its lifetime is tied to the grid object.
	/// </summary>
	public void ScrollGridToTier(TechTreeState.ResearchTier tier, bool isSingular, bool center)
	{
		int num = isSingular ? 2 : 3;
		gridUI.StartCoroutine(gridUI.AutoScrollToTarget(tier.ToIndex() / ((float)(gridUI.numTiers - num) - 0.001f), center));
	}

	/// <summary>
	/// Skips the rebuild when the current tier matches the one recorded at the last init. Otherwise
	/// it rebuilds the grid from `tierUiList` and selects into category tier 0 before recording the
	/// tier.
	/// </summary>
	public override void Init()
	{
		if (_initTier == TechTreeState.instance.curTier) return;
		gridUI.Init(this, tierUiList);
		gridUI.SelectNodeInCategoryTier(0, true, true);
		_initTier = TechTreeState.instance.curTier;
	}

	/// <summary>
	/// `Init` comes before `RefreshState` so the refresh works on the grid and selection that
	/// `Init` produced.
	/// </summary>
	public override void Open()
	{
		base.Open();
		Init();
		RefreshState();
	}

	/// <summary>
	/// Cancel wins over submit in the same frame. Joystick navigation is passed to the grid on
	/// every call.
	/// </summary>
	public override void ProcessInput()
	{
		if (ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.UI_Cancel))
		{
			Close(true);
		}
		else if (ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.UI_Submit))
		{
			gridUI.HandleConfirmSelection(true);
		}
		gridUI.HandleJoystickInput();
	}

	/// <summary>
	/// Shows exactly one of the two panels: the recommendations when any recommended tech object is
	/// active, otherwise the "no recommendations" panel. An empty `recTechs` list counts as none.
	/// </summary>
	public override void SoftRefresh()
	{
		bool hasRecommendations = recTechs.Exists(recTech => recTech.gameObject.activeSelf);
		recTechsCG.alpha = hasRecommendations ? 1f : 0f;
		noRecsCG.alpha = hasRecommendations ? 0f : 1f;
	}

	/// <summary>The tech tree's view that the game scene held: the grid with a container per category slot (a tier UI per tier the game defines), the node and container prefabs, the sidebar and the recommendation groups.</summary>
	public static TechTreeUI CreateView(Transform parent)
	{
		var menu = new GameObject("TechTreeUI").AddComponent<TechTreeUI>();
		menu.transform.SetParent(parent);
		menu.canvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
		menu.myCanvas = menu.gameObject.AddComponent<Canvas>();
		menu.myRaycaster = menu.gameObject.AddComponent<GraphicRaycaster>();
		menu.menuType = CarouselMenuType.TechTree;
		menu._isScrollable = true;
		// Every named child below is made through `CreatePart` with the given parent.
		T Part<T>(string name, Transform partParent) where T : Component => CreatePart<T>(name, partParent);
		menu.recTechsCG = Part<CanvasGroup>("RecommendedTechs", menu.transform);
		menu.noRecsCG = Part<CanvasGroup>("NoRecommendations", menu.transform);
		var sidebar = menu.sidebarUI = Part<TechTreeSidebar>("Sidebar", menu.transform);
		sidebar._myCanvasGroup = sidebar.gameObject.AddComponent<CanvasGroup>();
		sidebar.unlockName = Part<TextMeshProUGUI>("Name", sidebar.transform);
		sidebar.unlockDescription = Part<TextMeshProUGUI>("Description", sidebar.transform);
		sidebar.unlockImage = Part<Image>("Image", sidebar.transform);
		sidebar.unlockImage.gameObject.AddComponent<AspectRatioFitter>();
		// The sidebar's default sprite covers the whole white texture with a centred pivot.
		sidebar.normalSprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0f, 0f, Texture2D.whiteTexture.width, Texture2D.whiteTexture.height), new Vector2(0.5f, 0.5f));
		// The power text sits three levels deep: PowerGroup, then PowerValue, then Power.
		sidebar.powerRequired = Part<TextMeshProUGUI>("Power", Part<RectTransform>("PowerValue", Part<RectTransform>("PowerGroup", sidebar.transform)));
		sidebar.unlockCoreReq = CoreNeedCard.CreateView<CoreNeedCard>(sidebar.transform);
		var grid = menu.gridUI = Part<TechTreeGrid>("Grid", menu.transform);
		grid.scrollContent = Part<RectTransform>("Content", grid.transform);
		grid.scrollbarVert = Part<Scrollbar>("Scrollbar", grid.transform);
		grid._purchaseButtonCG = Part<CanvasGroup>("Purchase", grid.transform);
		grid._deactivateButtonCG = Part<CanvasGroup>("Deactivate", grid.transform);
		// Builds one category with "Lines" and "Tiers" children and one tier UI per entry in
		// `GameDefines.techTierSprites`. Tier 0's component goes on the "Tiers" object itself and
		// the later tiers are its children. That way tier 0's `GetComponentsInChildren` sees all
		// tiers with itself first, which is the indexing `TechTreeTierUI` relies on.
		TechTreeCategoryContainer Container(Transform containerParent)
		{
			var container = Part<TechTreeCategoryContainer>("Category", containerParent);
			container.myXfm = container.gameObject.AddComponent<RectTransform>();
			container.myCanvas = container.gameObject.AddComponent<CanvasGroup>();
			container.linesXfm = Part<RectTransform>("Lines", container.transform);
			container.nodesXfm = Part<RectTransform>("Tiers", container.transform);
			for (int tier = 0; tier < GameDefines.instance.techTierSprites.Count; tier++)
			{
				var tierUi = tier == 0 ? container.nodesXfm.gameObject.AddComponent<TechTreeTierUI>() : Part<TechTreeTierUI>("Tier" + tier, container.nodesXfm);
				// Tiers are bit flags, so tier 0 gets 1, tier 1 gets 2 and tier 3 gets 8.
				tierUi.tier = (TechTreeState.ResearchTier)(1 << tier);
				tierUi.xfm = Part<RectTransform>("Nodes", tierUi.transform);
			}
			return container;
		}
		// Five live category slots go under the scroll content. A sixth built the same way stays
		// outside the menu, inactive, as the grid's clone source.
		grid.categoryContainers = new TechTreeCategoryContainer[5];
		for (int i = 0; i < grid.categoryContainers.Length; i++) grid.categoryContainers[i] = Container(grid.scrollContent);
		grid.categoryPrefab = Container(parent);
		grid.categoryPrefab.gameObject.SetActive(false);
		// The node prefab is built inactive under the outer parent, so it never shows or takes
		// input itself.
		var node = grid.elementPrefab = Part<TechTreeNode>("Node", parent);
		node.gameObject.SetActive(false);
		node.xfm = node.gameObject.AddComponent<RectTransform>();
		node.myCanvas = node.gameObject.AddComponent<CanvasGroup>();
		node.icon = Part<Image>("Icon", node.transform);
		node.nodeBackground = Part<Image>("Background", node.transform);
		node.activateFill = Part<Image>("ActivateFill", node.transform);
		node.nodeNameText = Part<TextMeshProUGUI>("Name", node.transform);
		node.statusText = Part<TextMeshProUGUI>("Status", node.transform);
		node.energyCost = Part<TextMeshProUGUI>("Energy", node.transform);
		node.scansNeeded = Part<TextMeshProUGUI>("Scans", node.transform);
		node.needEnergyErrorText = Part<TextMeshProUGUI>("NeedEnergy", node.transform);
		// Groups the status, energy and energy-error texts as the node's secondary texts.
		node.secondaryElements = new List<TextMeshProUGUI> { node.statusText, node.energyCost, node.needEnergyErrorText };
		node.scansCanvas = Part<CanvasGroup>("ScansGroup", node.transform);
		node.coreCostCG = Part<CanvasGroup>("CoreCost", node.transform);
		node.textStatusCG = Part<CanvasGroup>("StatusGroup", node.transform);
		node.needEnergyErrorCG = Part<CanvasGroup>("NeedEnergyGroup", node.transform);
		node.selectionHighlight = Part<CanvasGroup>("Selection", node.transform);
		// The core cost square is parented under the core-cost canvas group, so that group's alpha
		// also hides or shows it.
		node.coreSquare = CoreNeedCard.CreateView<CoreInfoSquare>(node.coreCostCG.transform);
		return menu;
	}
}
