/*
 * Shows one unlock as a grid node and handles holding the mouse on it. Init binds the node to its
 * grid and an unlock id, then RefreshState recomputes text, icon, background, scan count, core
 * cost, energy cost and status from TechTreeState. Each refresh ends by dropping the node's
 * sidebar selection, so the grid has to confirm the selection again afterwards. Mouse down starts
 * an activate or deactivate hold (host only), and mouse up or a left click while activating
 * cancels it. The grid calls ConfirmSelectionForSidebar and RemoveAsSidebarSelection to show or
 * clear this node in the parent UI's sidebar.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeNode : MouseInteraction
{
	public int unlockId
	{
		get
		{
			return this._unlockId;
		}
	}

	public Unlock myUnlock
	{
		get
		{
			return this._myUnlock;
		}
	}

	/// <summary>
	/// True only when the canvas alpha is exactly 0, as set by Hide.
	/// </summary>
	public bool isHidden
	{
		get
		{
			return this.myCanvas.alpha == 0f;
		}
	}

	public void Init(TechTreeGrid grid, int newUnlockId)
	{
		this._myGrid = grid;
		this._unlockId = newUnlockId;
		this._myUnlock = GameDefines.instance.unlocks[newUnlockId];
		this.RefreshState();
	}

	/// <summary>
	/// The background is picked by the first matching case: partially scanned, neither researchable
	/// nor activating; active or activating and needing scans or researchable; active and neither;
	/// inactive, researchable and without inactive dependencies; with inactive dependencies
	/// (blocked); discovered; and otherwise inactive.
	/// </summary>
	public void RefreshState()
	{
		bool flag = TechTreeState.instance.IsUnlockActiveOrDiscovered(this._unlockId);

		// Undiscovered unlocks that are not active show "???" instead of their name.
		this.nodeNameText.text = flag ? GameDefines.instance.unlocks[this._unlockId].displayName : "???";

		bool flag2 = TechTreeState.instance.IsUnlockActive(this._unlockId);
		bool isUnlockActivating = this.activating;
		bool flag3 = !TechTreeState.instance.IsUnlockActive(this._unlockId);
		bool flag4 = TechTreeState.instance.CanResearchTech(this.myUnlock);
		bool flag5 = TechTreeState.instance.CanResearchTech(this.myUnlock);
		bool flag6 = this.myUnlock.GetUnlockState().scansCompleted > 0 && !TechTreeState.instance.HasScannedAllFragments(this.myUnlock);
		bool flag7 = this.myUnlock.numScansNeeded > 0;
		Color activeTextColor = this.activeTextColor;
		Color activeDetailColor = this.activeDetailColor;
		Sprite sprite = this.activeBackgroundSprite;
		bool flag8 = TechTreeState.instance.HasInactiveDependencies(this._myUnlock.uniqueId);
		if (flag6 && !flag4 && !isUnlockActivating)
		{
			activeTextColor = this.partialScanTextColor;
			activeDetailColor = this.partialScanDetailColor;
			sprite = this.needScansBGSprite;
		}
		else if ((flag2 || isUnlockActivating) && (flag7 || flag5))
		{
			sprite = this.activeBackgroundSprite;
		}
		else if (flag2 && !flag7 && !flag5)
		{
			sprite = this.hintedBackgroundSprite;
			activeTextColor = this.hintedTextColor;
		}
		else if (!flag2 && !flag8 && (flag4 || (flag5 && flag3)))
		{
			sprite = this.activeBackgroundSprite;
		}
		else if (flag8)
		{
			activeTextColor = this.blockedTextColor;
			activeDetailColor = this.blockedDetailColor;
			sprite = this.blockedBackgroundSprite;
		}
		else if (TechTreeState.instance.IsUnlockDiscovered(this._unlockId))
		{
			sprite = this.activeBackgroundSprite;
		}
		else
		{
			activeTextColor = this.inactiveTextColor;
			activeDetailColor = this.inactiveDetailColor;
			sprite = this.inactiveBackgroundSprite;
		}

		Unlock myUnlock = this.myUnlock;
		this.icon.sprite = ((myUnlock != null) ? myUnlock.sprite : null);

		// An unlock without its own sprite falls back to iconSprite drawn as a sliced image tinted
		// green; the warning fires because a packed atlas sprite cannot be drawn sliced.
		if (this.icon.sprite == null)
		{
			this.icon.sprite = this.iconSprite;
			this.icon.type = Image.Type.Sliced;
			if (this.icon.sprite != null && this.icon.sprite.packed)
			{
				Debug.LogWarning($"Sprite {this.icon.sprite.name} is in a sprite atlas. Sliced Images don't work with sprite atlases");
			}
			this.icon.color = Color.green;
		}
		else
		{
			this.icon.type = Image.Type.Simple;
			this.icon.color = Color.white;
		}

		this.nodeBackground.sprite = sprite;
		for (int i = 0; i < this.secondaryElements.Count; i++)
		{
			TextMeshProUGUI text = this.secondaryElements[i];
			// The energy error text always takes the blocked colour; the other secondary texts
			// take the detail colour picked above.
			text.color = ((text == this.needEnergyErrorText) ? this.blockedDetailColor : activeDetailColor);
		}

		TechTreeState.Status currentTechStatus = TechTreeState.instance.GetCurrentTechStatus();
		bool isReplacingThisUnlock = TechTreeState.instance.IsUnlockReplacer(this._unlockId);
		// The scan counter is hidden unless the node is active or activating and needs scans. It
		// shows the completed scans over the smaller of needed and required; for example, 2 done
		// with 3 needed and 5 required gives "[ 2 / 3 ]".
		if (!flag2 && !isUnlockActivating || this.myUnlock.numScansNeeded <= 0)
		{
			this.scansCanvas.DisableAndInactivate();
		}
		else
		{
			this.scansCanvas.alpha = 1f;
			int value = this.myUnlock.GetUnlockState().scansCompleted;
			int cap = Mathf.Min(this.myUnlock.numScansNeeded, this.myUnlock.GetUnlockState().scansRequired);
			this.scansCanvas.gameObject.SetActive(true);
			this.scansNeeded.color = this.activeTextColor;
			this.scansNeeded.text = string.Format("[ {0} / {1} ]", value, cap); 
		}

		if (this.myUnlock.numScansNeeded <= 0 || this.myUnlock.coresNeeded.Count == 0 || currentTechStatus != TechTreeState.Status.Normal) // : Transitional status is inside here, which hides the cost throughout the transition.
		{
			// A replacing unlock that has no replaced unlock recorded shows its core cost only
			// during the Replacing status and is switched off otherwise; other nodes keep the cost
			// group at alpha 0.
			if (isReplacingThisUnlock && TechTreeState.instance.GetUnlockThisUnlockIsReplacing(this._myUnlock.uniqueId) == -1)
			{
				if (currentTechStatus == TechTreeState.Status.Replacing)
                {
					this.coreCostCG.alpha = 1f;
				}
				else
                {
					this.coreCostCG.DisableAndInactivate();
				}
			}
			else
			{
				this.coreCostCG.alpha = 0f;
			}
		}
		else
		{
			this.coreCostCG.alpha = 1f;
			// Only the first entry of coresNeeded is shown.
			this.coreSquare.UpdateValuesFromResource(GameDefines.instance.coreTypes[(int)this.myUnlock.coresNeeded[0].type], this.myUnlock.coresNeeded[0].number);
		}

		if (this.myUnlock.numScansNeeded > 0)
		{
			this.energyCost.color = this.activeTextColor;
			uint num = (uint)this.myUnlock.GetActivationEnergy();
			long num2 = (long)GameState.playerPower;
			this.energyCost.text = ((num == 0U) ? "FREE" : ("[ " + ((long)((ulong)num)).ToString() + " ]"));
			// Costs at or above this threshold are shown in millions rounded to one decimal with
			// an E suffix instead of the bracketed number.
			if(num >= 0xAF08E0L /*Powerfactor Largest Value available*/)
            {
				this.energyCost.text = string.Format("{0}E ", System.Math.Round(num / 1000000.0f, 1));
			}
			// The energy warning appears only for an inactive, researchable node that needs scans
			// while the player's power is below the cost.
			if (flag7 && flag5 && !flag2)
			{
				if (num2 < (long)((ulong)num))
				{
					this.needEnergyErrorCG.alpha = 1f;
					this.needEnergyErrorText.color = this.blockedDetailColor;
				}
				else
				{
					this.needEnergyErrorCG.alpha = 0f;
				}
			}
			else
			{
				this.needEnergyErrorCG.alpha = 0f;
			}
		}
		else
		{
			if (this.myUnlock.GetActivationEnergy() > 0)
			{
				this.energyCost.color = this.activeTextColor;
				uint num3 = (uint)this.myUnlock.GetActivationEnergy();
				this.energyCost.text = ((num3 == 0U) ? "FREE" : ("[ " + ((long)((ulong)num3)).ToString() + "W ]"));
				long num4 = (long)GameState.playerPower;
				// activateTime + 3 > Time.time - mouseDownAt keeps the warning up only for a short
				// time after a press; with activateTime 1, a press 2 seconds ago gives 4 > 2 and
				// the warning can show.
				if (flag5 && !flag2 && (double)(this.activateTime + 3f) > (Time.time - this.mouseDownAt) && num4 < (long)((ulong)num3))
				{
					this.needEnergyErrorCG.alpha = 1f;
					this.needEnergyErrorText.color = this.blockedDetailColor;
				}
				else
				{
					this.needEnergyErrorCG.alpha = 0f;
				}
			}
			else
			{
				// A free unlock keeps its "FREE" label and error text but makes both fully
				// transparent.
				this.energyCost.color = new Color(this.activeTextColor.r, this.activeTextColor.g, this.activeTextColor.b, 0f);
				this.energyCost.text = "FREE";
				this.needEnergyErrorText.color = new Color(this.blockedDetailColor.r, this.blockedDetailColor.g, this.blockedDetailColor.b, 0f);
				this.needEnergyErrorCG.alpha = 0f;
			}
		}

		// Core tech is always shown as Active; other statuses come from TechTreeState, and
		// statuses not listed in the switch keep their previous colours.
		TechTreeState.UnlockNodeStatus status = TechTreeState.UnlockNodeStatus.Active;
		if (!this.myUnlock.isCoreTech)
		{
			status = TechTreeState.instance.GetUnlockNodeStatusWithId(this._unlockId);
		}
        switch (status)
        {
			case TechTreeState.UnlockNodeStatus.Deactivating:
			case TechTreeState.UnlockNodeStatus.Active:
				statusText.color = this.activeDetailColor;
				needEnergyErrorText.color = this.activeDetailColor;
				break;
			case TechTreeState.UnlockNodeStatus.Blocked:
				statusText.color = this.blockedDetailColor;
				needEnergyErrorText.color = this.blockedDetailColor;
				break;
        }
		this.statusText.text = TechTreeState.GetTextForUnlockNodeStatus(status);

		// The status group is forced visible unless the node is activating or deactivating, in
		// which case its alpha is left as it was.
		if (status != TechTreeState.UnlockNodeStatus.Activating && status != TechTreeState.UnlockNodeStatus.Deactivating)
		{
			this.textStatusCG.alpha = 1f;
		}

		this.RemoveAsSidebarSelection();
	}

	/// <summary>
	/// Highlights the node and shows its unlock in the sidebar when the grid, parent UI and sidebar
	/// are all set.
	/// </summary>
	public void ConfirmSelectionForSidebar()
	{
		this.selectionHighlight.alpha = 1f;
		if (this._myGrid != null && this._myGrid._parentUi != null && this._myGrid._parentUi.sidebarUI != null)
		{
			this._myGrid._parentUi.sidebarUI.SetUnlock(this._myUnlock);
		}
	}
  
	/// <summary>
	/// The sidebar is cleared only if it still shows this node's unlock, so unhighlighting a node
	/// does not wipe another node's sidebar entry.
	/// </summary>
	public void RemoveAsSidebarSelection()
	{
		this.selectionHighlight.alpha = 0f;

		if (this._myGrid != null && this._myGrid._parentUi != null && this._myGrid._parentUi.sidebarUI != null)
			if (this._myGrid._parentUi.sidebarUI.CurrentUnlock == this._myUnlock)
			{
				this._myGrid._parentUi.sidebarUI.SetUnlock(null);
			}
	}

	/// <summary>
	/// Clearing _myUnlock also makes myUnlock return null until Init runs again.
	/// </summary>
	public void Hide()
	{
		this.myCanvas.DisableAndInactivate();
		this._myUnlock = null;
	}

	public void MouseEnter()
	{
		FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_Node_Highlight_Enter");
		if (this._myGrid != null && this._myGrid._parentUi != null)
		{
			this._myGrid._parentUi.SetCursorImage(true);
		}
	}

	public void MouseExit()
	{
	}

	public void MouseLeftClick()
	{
		if (this.activating)
		{
			this.CancelActivateDeactivate();
		}
	}

	public void MouseRightClick()
	{
	}

	/// <summary>
	/// The press time is recorded before starting, because RefreshState measures the energy warning
	/// window from mouseDownAt.
	/// </summary>
	public void MouseDown()
	{
		this.mouseDownOn = true;
		this.mouseDownAt = Time.time;
		this.TryStartActivateDeactivate();
	}

	public void MouseUp()
	{
		this.mouseDownOn = false;
		this.CancelActivateDeactivate();
	}

	/// <summary>
	/// Only the host can start a hold. An inactive unlock that can be researched gets the activate
	/// fill colour; an active one gets the deactivate colour; any other case leaves activating
	/// unchanged.
	/// </summary>
	public void TryStartActivateDeactivate()
	{
		if (NetworkConnector.IsHost)
		{
			bool isUnlockDeactivated = !TechTreeState.instance.IsUnlockActive(this._unlockId);
			if (!TechTreeState.instance.IsUnlockActive(this._unlockId) && TechTreeState.instance.CanResearchTech(this.myUnlock))
			{
				this.activating = true;
				this.activateFill.color = this.activateFillColor;
				return;
			}
			if (TechTreeState.instance.IsUnlockActive(this._unlockId) && TechTreeState.instance.IsUnlockActive(this._unlockId))
			{
				this.activating = true;
				this.activateFill.color = this.deactivateFillColor;
			}
		}
	}

	/// <summary>
	/// Resetting the fill to 0 removes the hold progress from the display.
	/// </summary>
	public void CancelActivateDeactivate()
	{
		this.activating = false;
		this.activateFill.fillAmount = 0f;
	}

	public TechTreeNode()
	{
	}

	public CanvasGroup myCanvas;

	public RectTransform xfm;

	public Image icon;

    [Header("New indication")]
    [SerializeField]
    public CanvasGroup newCG;

    [Header("Detail Info")]
	public TextMeshProUGUI nodeNameText;

	public CanvasGroup scansCanvas;

	public CanvasGroup coreCostCG;

	public CoreInfoSquare coreSquare;

	public CanvasGroup textStatusCG;

	public TextMeshProUGUI statusText;

	public CanvasGroup needEnergyErrorCG;

	public TextMeshProUGUI needEnergyErrorText;

	[Space(10f)]
	public CanvasGroup selectionHighlight;

	public TextMeshProUGUI scansNeeded;

	public TextMeshProUGUI energyCost;

	[Header("Backgrounds")]
	[SerializeField]
	public Image nodeBackground;

	[SerializeField]
	public List<TextMeshProUGUI> secondaryElements;

	[Space(10f)]
	[SerializeField]
	public Sprite activeBackgroundSprite;

	[SerializeField]
	public Color activeTextColor;

	[SerializeField]
	public Color activeDetailColor;

	[Space(10f)]
	[SerializeField]
	public Sprite unaffordableBackgroundSprite;

	[SerializeField]
	public Color unaffordableTextColor;

	[SerializeField]
	public Color unaffordableDetailColor;

	[Space(10f)]
	[SerializeField]
	public Sprite hintedBackgroundSprite;

	[SerializeField]
	public Color hintedTextColor;

	[Space(10f)]
	[SerializeField]
	public Sprite inactiveBackgroundSprite;

	[SerializeField]
	public Color inactiveTextColor;

	[SerializeField]
	public Color inactiveDetailColor;

	[Space(10f)]
	[SerializeField]
	public Sprite blockedBackgroundSprite;

	[SerializeField]
	public Color blockedTextColor;

	[SerializeField]
	public Color blockedDetailColor;

	[Space(10f)]
	[SerializeField]
	public Sprite needScansBGSprite;

	[SerializeField]
	public Color partialScanTextColor;

	[SerializeField]
	public Color partialScanDetailColor;

	[Header("Sprites")]
	[SerializeField]
	public Sprite iconSprite;

	[SerializeField]
	public Sprite lockedSprite;

	[Header("Activate/Deactivate Time")]
	[SerializeField]
	public float activateTime;

	[SerializeField]
	public Image activateFill;

	[SerializeField]
	public Color activateFillColor;

	[SerializeField]
	public Color deactivateFillColor;

	[SerializeField]
	public AnimationCurve fillCurve;

	public int _unlockId;

	public Unlock _myUnlock;

	public TechTreeGrid _myGrid;

	public bool mouseDownOn;

	public float mouseDownAt;

	/// <summary>
	/// True while a hold to activate or deactivate is under way; HandleConfirmSelection and
	/// MouseLeftClick cancel when it is set.
	/// </summary>
	public bool activating;

	public Vector2Int gridCoordinate;
}
