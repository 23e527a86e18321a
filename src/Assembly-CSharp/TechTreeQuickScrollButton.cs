/*
 * Quick-bar button for one production terminal configuration, where a null config is a mystery
 * entry that can always be selected. One static selectedButton is shared by all instances, so
 * selecting a button first deselects the previous one. Selection needs CanSelect to pass; it marks
 * the config's reached tiers, enlarges the button, stops it receiving raycasts, and asks the
 * owning TechTreeUI to show the terminal's name and optionally scroll the grid to its tier.
 * Pointer events only change colours and scale, and a click either selects the button or plays an
 * error sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class TechTreeQuickScrollButton : MouseInteraction
{
    public bool IsSelected
    {
        get
        {
            return TechTreeQuickScrollButton.selectedButton == this;
        }
    }

    public ProdTerminalConfig ProdTerminalConfig
    {
        get
        {
            return this.ptConfig;
        }
    }

    public static TechTreeQuickScrollButton SelectedButton
    {
        get
        {
            return TechTreeQuickScrollButton.selectedButton;
        }
    }

    /// <summary>
    /// The short label is the first and last character of the display name ("Alpha" gives "Aa"), a
    /// one-character name is used as it is, and a null name gives "DD". Every button starts with
    /// the unknown colours until selected.
    /// </summary>
    public void InitButton(ProdTerminalConfig ptConfig_, TechTreeUI techTreeUI_, bool selectOnStart)
	{
        isMysteryPt = (ptConfig_ == null);
        ptConfig = ptConfig_;
        techTreeUI = techTreeUI_;
        //display PT full name
        productionTerminalName.text = ptConfig?.displayName;

        //display Icon initials
        if (ptConfig?.displayName == null)
        {   //the Director PT
            productionTerminalPT.text = "DD";
        }
        else
        {
            var icon = ptConfig.displayName.ToCharArray();
            if (icon.Length > 1)
                productionTerminalPT.text = icon[0] + icon[icon.Length - 1].ToString();
            else
                productionTerminalPT.text = icon[0].ToString();
        }

        outline.color = unknownOutlineColor;
		interior.color = unknownInteriorColor;
		productionTerminalPT.color = unknownTextColor;
        productionTerminalName.color = unknownTextColor;
        if (selectOnStart)
		{
            SelectButton(false);
        }
	}

	/// <summary>
	/// A null config counts as covering every tier; otherwise one of its tiers must unlock exactly
	/// the given research tier.
	/// </summary>
	public bool DoesIncludeResearchTier(TechTreeState.ResearchTier researchTier)
	{
		return this.ptConfig == null || this.ptConfig.tiers.Exists(tier => tier.unlockedTier == researchTier);
	}

    /// <summary>
    /// Selectable when there is no config or the config's discovery tier has been reached.
    /// </summary>
    public bool CanSelect()
    {
        return ptConfig == null || TechTreeState.instance.HasTier(ptConfig.discoveryGrantedTier);
    }

    public void SelectButton(bool scrollToTier)
	{
        bool canSelect = CanSelect();

        if (!canSelect) return;
        if(TechTreeQuickScrollButton.selectedButton)
        {
            TechTreeQuickScrollButton.selectedButton.DeselectButton();
        }
        if (ptConfig != null)
        {
            // Only tiers already reached get the quick-bar flag set; tiers not yet reached keep
            // theirs unchanged.
            foreach (GatedDoorConfiguration unlockBundleConfig in ptConfig.tiers)
            {
                if (TechTreeState.instance.HasTier(unlockBundleConfig.unlockedTier))
                {
                    unlockBundleConfig.PreviouslyActivatedQuickBarButton = true;
                }
            }
        }

        outline.color = selectedOutlineColor;
        interior.color = selectedInteriorColor;
        productionTerminalPT.color = selectedTextColor;
        productionTerminalName.color = selectedTextColor;
        base.transform.localScale = Vector3.one * 1.1f;
        // A selected button stops receiving raycasts, so hovering over it or clicking it again
        // does nothing until DeselectButton turns raycasts back on.
        base.GetComponent<CanvasGroup>().blocksRaycasts = false;
        TechTreeQuickScrollButton.selectedButton = this;
        this.techTreeUI.UpdateProductionTerminalNameDisplay(this);
        if (scrollToTier)
        {
            // A null config scrolls to Tier5; the second argument is true only for a config with
            // exactly one tier.
            this.techTreeUI.ScrollGridToTier(
                this.ptConfig == null ? TechTreeState.ResearchTier.Tier5 : this.ptConfig.discoveryGrantedTier,
                this.ptConfig != null && this.ptConfig.tiers.Count == 1, true);
        }
        FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_PT_Select");
    }

    /// <summary>
    /// Also drops any queued unlock and sets the grid's prev/next categories to Construction and
    /// Synthesis. A button with a config is left in the hovered colours, and a mystery button in
    /// the unknown colours.
    /// </summary>
    public void DeselectButton()
	{
        if (Unlock.QueuedUnlockID != -1)
            Unlock.QueuedUnlockID = -1;

        this.techTreeUI.gridUI._prevCategory = Unlock.TechCategory.Construction;
        this.techTreeUI.gridUI._nextCategory = Unlock.TechCategory.Synthesis;

        if (this.ptConfig != null)
        {
            this.outline.color = this.hoveredOutlineColor;
            this.interior.color = this.hoveredInteriorColor;
            this.productionTerminalPT.color = this.hoveredTextColor;
            this.productionTerminalName.color = this.hoveredTextColor;
        }
        else
        {
            this.outline.color = this.unknownOutlineColor;
            this.interior.color = this.unknownInteriorColor;
            this.productionTerminalPT.color = this.unknownTextColor;
            this.productionTerminalName.color = this.unknownTextColor;
        }
        base.transform.localScale = Vector3.one;
        base.GetComponent<CanvasGroup>().blocksRaycasts = true;
        TechTreeQuickScrollButton.selectedButton = null;
    }

    public override void OnPointerEnter(PointerEventData eventData)
	{
        if (this.CanSelect())
        {
            if (this.ptConfig != null)
            {
                this.outline.color = this.hoveredOutlineColor;
                this.interior.color = this.hoveredInteriorColor;
                this.productionTerminalPT.color = this.hoveredTextColor;
                this.productionTerminalName.color = this.hoveredTextColor;
            }
            else
            {
                this.outline.color = this.unknownOutlineColor;
                this.interior.color = this.unknownInteriorColor;
                this.productionTerminalPT.color = this.unknownTextColor;
                this.productionTerminalName.color = this.unknownTextColor;
            }
            base.transform.localScale = Vector3.one * 1.1f;
            FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_PT_Highlight_Enter");
		}
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
        // Only an unselected button reacts, and its colours match the ones OnPointerEnter set, so
        // in effect only the scale returns to normal.
        if (TechTreeQuickScrollButton.SelectedButton != this)
		{
			if (this.CanSelect())
			{
                if (this.ptConfig != null)
                {
                    this.outline.color = this.hoveredOutlineColor;
                    this.interior.color = this.hoveredInteriorColor;
                    this.productionTerminalPT.color = this.hoveredTextColor;
                    this.productionTerminalName.color = this.hoveredTextColor;
                }
                else
                {
                    this.outline.color = this.unknownOutlineColor;
                    this.interior.color = this.unknownInteriorColor;
                    this.productionTerminalPT.color = this.unknownTextColor;
                    this.productionTerminalName.color = this.unknownTextColor;
                }
                base.transform.localScale = Vector3.one;
            }
		}
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
        if (!this.CanSelect())
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_Hold_Error");
        }
        else
        {
            this.SelectButton(true);
        }
	}

    [SerializeField]
    public TextMeshProUGUI productionTerminalPT;

    [SerializeField]
    public TextMeshProUGUI productionTerminalName;

    [SerializeField]
    public Image outline;

    [SerializeField]
    public Image interior;

    [Header("Button Colors")]
    [SerializeField]
    public Color unknownOutlineColor;

    [SerializeField]
    public Color unknownInteriorColor;

    [SerializeField]
    public Color unknownTextColor;

    [Space(10f)]
    [SerializeField]
    public Color hoveredOutlineColor;

    [SerializeField]
    public Color hoveredInteriorColor;

    [SerializeField]
    public Color hoveredTextColor;

    [Space(10f)]
    [SerializeField]
    public Color selectedOutlineColor;

    [SerializeField]
    public Color selectedInteriorColor;

    [SerializeField]
    public Color selectedTextColor;

    [Space(10f)]
    [SerializeField]
    public Color validTextColor;

    /// <summary>
    /// Holds the one selected button shared by all instances, or null when none is selected.
    /// </summary>
    public static TechTreeQuickScrollButton selectedButton;

    public const string MYSTERY_PT_STRING = "???";

    public bool isMysteryPt;

    public TechTreeUI techTreeUI;

    public ProdTerminalConfig ptConfig;
}
