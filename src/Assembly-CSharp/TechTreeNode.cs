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
		this._myUnlock = Unlock.Unlocks[newUnlockId];
		this.RefreshState();
	}

	public void RefreshState()
	{
		bool flag = TechTreeState.instance.GetVisibilityForUnlockWithId(this._unlockId) != TechTreeState.instance.guaranteedTooltip;

		this.nodeNameText.text = flag ? Unlock.Unlocks[this._unlockId].GetTitle() : "???";

		bool flag2 = TechTreeState.instance.IsUnlockPurchased(this._unlockId);
		bool isUnlockActivating = TechTreeState.instance.IsUnlockActivating(this._unlockId);
		bool flag3 = TechTreeState.instance.IsUnlockDeactivated(this._unlockId);
		bool flag4 = TechTreeState.instance.CanPurchaseUnlock(this.myUnlock);
		bool flag5 = TechTreeState.instance.CanActivateUnlock(this.myUnlock);
		bool flag6 = TechTreeState.instance.IsUnlockPartiallyAffordable(this.myUnlock);
		bool flag7 = this.myUnlock.cost > 0;
		Color activeTextColor = this.activeTextColor;
		Color activeDetailColor = this.activeDetailColor;
		Sprite sprite = this.activeBackgroundSprite;
		bool flag8 = TechTreeState.instance.IsUnlockBlocked(this._myUnlock.Id);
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
		else if (this.myUnlock.IsBeingUnlocked())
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
		this.icon.sprite = ((myUnlock != null) ? TechTreeState.instance.GetSpriteForUnlockWithId(myUnlock.Id) : null);

		if (this.icon.sprite == null)
		{
			this.icon.sprite = this._myGrid._parentUi._xfm.unlockIconPlaceholder;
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
			text.color = ((text == this.needEnergyErrorText) ? this.blockedDetailColor : activeDetailColor);
		}

		TechTreeState.Status currentTechStatus = TechTreeState.instance.GetCurrentTechStatus();
		bool isReplacingThisUnlock = TechTreeState.instance.IsUnlockReplacer(this._unlockId);
		if (!flag2 && !isUnlockActivating || !this.myUnlock.ShouldShowScanning())
		{
			this.scansCanvas.DisableAndInactivate();
		}
		else
		{
			this.scansCanvas.alpha = 1f;
			int value = TechTreeState.instance.GetScannedAmmountForUnlock(this.myUnlock.Id);
			int cap = Mathf.Min(this.myUnlock.cost, TechTreeState.instance.GetCollectionsCapForUnlock(this.myUnlock.Id));
			this.scansCanvas.gameObject.SetActive(true);
			this.scansNeeded.color = this.activeTextColor;
			this.scansNeeded.text = string.Format("[ {0} / {1} ]", value, cap); 
		}

		if (this.myUnlock.cost <= 0 || !TechTreeState.ShouldShowCoreCost(this.myUnlock.Id) || currentTechStatus != TechTreeState.Status.Normal) // : Transitional status is inside here, which hides the cost throughout the transition.
		{
			if (isReplacingThisUnlock && TechTreeState.instance.GetUnlockThisUnlockIsReplacing(this._myUnlock.Id) == -1)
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
			this.coreSquare.SetCoreData(this.myUnlock.GetCostInCoreType(), this.activeTextColor);
		}

		if (this.myUnlock.cost > 0)
		{
			this.energyCost.color = this.activeTextColor;
			uint num = (uint)WorldPower.UnitsForAmount((float)this.myUnlock.energy, false);
			long num2 = TechTreeState.instance.GetAvailablePower();
			this.energyCost.text = ((num == 0U) ? "FREE" : ("[ " + Terminal.FixToDecimalStringByMode((long)((ulong)num), 4) + " ]"));
			if(num >= 0xAF08E0L /*Powerfactor Largest Value available*/)
            {
				this.energyCost.text = string.Format("{0}E ", System.Math.Round(num / 1000000.0f, 1));
			}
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
			if (this.myUnlock.energy > 0)
			{
				this.energyCost.color = this.activeTextColor;
				uint num3 = (uint)WorldPower.UnitsForAmount((float)this.myUnlock.energy, false);
				this.energyCost.text = ((num3 == 0U) ? "FREE" : ("[ " + Terminal.FixToDecimalStringByMode((long)((ulong)num3), 4) + "W ]"));
				long num4 = TechTreeState.instance.GetAvailablePower();
				if (flag5 && !flag2 && (double)(this.myUnlock.timeToActivateUnlock + 3f) > TechTreeState.instance.GetTimeSincePurchaseStart(this.unlockId) && num4 < (long)((ulong)num3))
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
				this.energyCost.color = new Color(this.activeTextColor.r, this.activeTextColor.g, this.activeTextColor.b, 0f);
				this.energyCost.text = "FREE";
				this.needEnergyErrorText.color = new Color(this.blockedDetailColor.r, this.blockedDetailColor.g, this.blockedDetailColor.b, 0f);
				this.needEnergyErrorCG.alpha = 0f;
			}
		}

		TechTreeState.UnlockNodeStatus status = TechTreeState.UnlockNodeStatus.Active;
		if (!this.myUnlock.PreventStatusDetail())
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

		if (status != TechTreeState.UnlockNodeStatus.Activating && status != TechTreeState.UnlockNodeStatus.Deactivating)
		{
			this.textStatusCG.alpha = 1f;
		}

		this.RemoveAsSidebarSelection();
	}

	public void ConfirmSelectionForSidebar()
	{
		this.selectionHighlight.alpha = 1f;
		if (this._myGrid != null && this._myGrid._parentUi != null && this._myGrid._parentUi._sidebar != null)
		{
			this._myGrid._parentUi._sidebar.SetUnlock(this._myUnlock);
		}
	}
  
	public void RemoveAsSidebarSelection()
	{
		this.selectionHighlight.alpha = 0f;

		if (this._myGrid != null && this._myGrid._parentUi != null && this._myGrid._parentUi._sidebar != null)
			if (this._myGrid._parentUi._sidebar.CurrentUnlock == this._myUnlock)
			{
				this._myGrid._parentUi._sidebar.SetUnlock(null);
			}
	}

	public void Hide()
	{
		this.myCanvas.DisableAndInactivate();
		this._myUnlock = null;
	}

	public void MouseEnter()
	{
		DynamicSFXManager.Play2DOneShotSFX("event:/SFX_UI/Tech_Tree/Tech_Node_Highlight_Enter");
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

	public void TryStartActivateDeactivate()
	{
		if (TechTreeState.instance.CanAnyActivateDeactivateTimeStart() && TechTreeState.instance.PlayerCanStartAnyActivateDeactivate_Overworld())
		{
			bool isUnlockDeactivated = TechTreeState.instance.IsUnlockDeactivated(this._unlockId);
			if (!TechTreeState.instance.IsUnlockPurchased(this._unlockId) && TechTreeState.instance.CanActivateUnlock(this.myUnlock))
			{
				this.activating = true;
				this.activateFill.color = this.activateFillColor;
				return;
			}
			if (TechTreeState.instance.IsUnlockPurchased(this._unlockId) && TechTreeState.instance.CanDeactivateUnlock(this.myUnlock))
			{
				this.activating = true;
				this.activateFill.color = this.deactivateFillColor;
			}
		}
	}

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

	public bool activating;
}
