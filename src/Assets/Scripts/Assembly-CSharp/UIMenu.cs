/*
 * Base for in-game menus: a menu is open exactly when its GameObject is active, and opening and
 * closing run as coroutines that subclasses shape through the virtual hooks. TransitionIn and
 * TransitionOut stop any running transition before starting their own, so the last call wins.
 * Start registers the menu with UIMenuManager and re-sorts the menus, while HardRefresh,
 * SoftRefresh and OnOpen keep the contents and the mouse-or-controller groups current. The
 * remaining helpers set the cursor and canvas-group state for the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class UIMenu : MonoBehaviour
{
	public abstract void ProcessInput();

	public abstract void SoftRefresh();

	public bool isCarouselMenu
	{
		get
		{
			return this._isCarouselMenu;
		}
	}

	public bool isOpen
	{
		get
		{
			return base.gameObject.activeSelf;
		}
	}

	public bool hasFocus
	{
		get
		{
			return UIMenuManager.isInMenu && UIMenuManager.menuOnTop == this;
		}
	}

	public bool inTransition
	{
		get
		{
			return this.inTransitionIn || this.inTransitionOut;
		}
	}

	/// <summary>
	/// Input is accepted when the menu is open and not transitioning in, or while transitioning in
	/// if showToolbar is set; a transition out does not block it.
	/// </summary>
	public bool CanRecieveInput
	{
		get
		{
			return (!this.inTransitionIn && this.isOpen) || (this.inTransitionIn && this.isOpen && this.showToolbar);
		}
	}

	/// <summary>A part of a view as the scene held it: a new object with a T, under parent.</summary>
	public static T CreatePart<T>(string name, Transform parent) where T : Component
	{
		T part = new GameObject(name).AddComponent<T>();
		part.transform.SetParent(parent);
		return part;
	}

	/// <summary>A menu's view as the scene held it: its object, closed until opened, with its canvas group.</summary>
	public static T CreateMenuView<T>(Transform parent) where T : UIMenu
	{
		T menu = CreatePart<T>(typeof(T).Name, parent);
		menu.gameObject.SetActive(false);
		menu.canvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
		return menu;
	}

	/// <summary>
	/// Has no effect on a menu without its own canvas.
	/// </summary>
	public void InitCameraReference(Camera cam)
	{
		if (this.myCanvas)
		{
			this.myCanvas.worldCamera = cam;
			this.myCanvas.planeDistance = 10f;
		}
	}

	/// <summary>
	/// Registration happens in Start, so a menu created inactive, as CreateMenuView does, is
	/// registered only once it is first activated.
	/// </summary>
	public virtual void Start()
	{
		this.RegisterMenu();
		UIMenuManager.instance.SortMenus();
	}

	public virtual void RegisterMenu()
	{
		UIMenuManager.RegisterUIMenu(this);
	}

	public virtual void Init()
	{
	}

	public virtual bool StaysOpenWhenClosingOthers()
	{
		return false;
	}

	public virtual void HardRefresh()
	{
		if (this.topLevelRect != null)
		{
			StandardGraphicsSettings.Layout(this.topLevelRect);
		}
	}

	/// <summary>
	/// true lays out the top rect through HardRefresh and false leaves the work to the subclass's
	/// SoftRefresh; the two never both run.
	/// </summary>
	public virtual void Refresh(bool hardRefresh = true)
	{
		if (hardRefresh)
		{
			this.HardRefresh();
			return;
		}
		this.SoftRefresh();
	}

	/// <summary>
	/// Chooses between the controller and mouse-and-keyboard groups according to whether controller
	/// menus are active.
	/// </summary>
	public virtual void OnOpen()
	{
		this.HardRefresh();
		this.ToggleMouseOrControllerGroups(KeybindingManager.instance.controllerMenusActive);
	}

	public virtual bool ShouldGrayOut()
	{
		return false;
	}

	public virtual void OnClose(bool closeCarouselUI = true)
	{
		ConfiguratorBotUI.circleMenuOpen = false;
	}

	/// <summary>
	/// The object is activated first because a coroutine cannot start on an inactive object;
	/// stopping all coroutines cancels any transition out still running.
	/// </summary>
	public void TransitionIn(bool skip = false)
	{
		base.gameObject.SetActive(true);
		base.StopAllCoroutines();
		this.inTransitionIn = true;
		this.transitionInCoroutine = base.StartCoroutine(this.InternalTransitionInFlowCoroutine(skip));
	}

	/// <summary>
	/// Ignored when the object is already inactive, so closing a closed menu does nothing.
	/// </summary>
	public void TransitionOut(bool closeCarousel, bool skip = false)
	{
		if (base.gameObject.activeSelf)
		{
			base.StopAllCoroutines();
			this.inTransitionOut = true;
			this.transitionOutCoroutine = base.StartCoroutine(this.InternalTransitionOutFlowCoroutine(closeCarousel, skip));
		}
	}

	/// <summary>
	/// The default transitions finish at once; overrides animate, and the flow calls
	/// OnEndTransitionIn itself afterwards.
	/// </summary>
	public virtual IEnumerator TransitionInCoroutine()
	{
		this.OnEndTransitionIn();
		yield break;
	}

	public virtual IEnumerator TransitionOutCoroutine()
	{
		this.OnEndTransitionOut();
		yield break;
	}

	/// <summary>
	/// Every group is activated but made hidden, so none of them shows before OnOpen or
	/// ToggleMouseOrControllerGroups picks one set.
	/// </summary>
	public virtual void OnStartTransitionIn()
	{
		if (this.controllerCGs != null && this.controllerCGs.Count > 0)
		{
			foreach (CanvasGroup canvasGroup in this.controllerCGs)
			{
				canvasGroup.gameObject.SetActive(true);
				canvasGroup.ToggleCanvasGroup(false);
			}
		}
		if (this.mkbCGs != null && this.mkbCGs.Count > 0)
		{
			foreach (CanvasGroup canvasGroup2 in this.mkbCGs)
			{
				canvasGroup2.gameObject.SetActive(true);
				canvasGroup2.ToggleCanvasGroup(false);
			}
		}
	}

	public virtual void OnEndTransitionIn()
	{
		this.inTransitionIn = false;
	}

	public virtual void OnStartTransitionOut()
	{
	}

	public virtual void OnEndTransitionOut()
	{
		this.inTransitionOut = false;
	}

	/// <summary>
	/// showToolbar is cleared at the start, which makes CanRecieveInput false until inTransitionIn
	/// clears. Scroll rects stay disabled for the whole transition and are re-enabled only two
	/// frames after it ends.
	/// </summary>
	public IEnumerator InternalTransitionInFlowCoroutine(bool skip = false)
	{
		CameraManager.Press();
		this.showToolbar = false;
		foreach (UnityEngine.UI.ScrollRect scrollRect in this.myScrollRects)
		{
			scrollRect.enabled = false;
		}
		this.OnStartTransitionIn();
		// skip jumps straight to full alpha instead of running the subclass animation.
		if (skip)
		{
			this.canvasGroup.alpha = 1f;
		}
		else
		{
			yield return this.TransitionInCoroutine();
		}
		this.OnEndTransitionIn();
		yield return null;
		yield return null;
		foreach (UnityEngine.UI.ScrollRect scrollRect2 in this.myScrollRects)
		{
			scrollRect2.enabled = true;
		}
		yield break;
	}

	/// <summary>
	/// Deactivation always comes before the world-space cleanup and the carousel call, so isOpen is
	/// already false by then.
	/// </summary>
	public IEnumerator InternalTransitionOutFlowCoroutine(bool closeCarousel, bool skip = false)
	{
		this.OnStartTransitionOut();
		if (skip)
		{
			this.canvasGroup.alpha = 0f;
			base.gameObject.SetActive(false);
		}
		else
		{
			yield return this.TransitionOutCoroutine();
			base.gameObject.SetActive(false);
		}
		if (this.myCanvas && this.myCanvas.renderMode == RenderMode.WorldSpace)
		{
			ConfiguratorBotUI.circleMenuOpen = false;
			if (WorkholdingTrialUI.instance != null)
			{
				WorkholdingTrialUI.instance.CloseInfo();
			}
		}
		// A carousel menu closes the carousel outright; any other menu passes itself to
		// ToggleCarouselMenu.
		if (closeCarousel)
		{
			if (this.isCarouselMenu)
			{
				WorldInteractionController.localController.ToggleCarouselMenu(false, null);
			}
			else
			{
				WorldInteractionController.localController.ToggleCarouselMenu(false, this);
			}
		}
		this.OnEndTransitionOut();
		yield break;
	}

	public virtual GenericMachineInstanceRef GetGenericMachineRef()
	{
		return default;
	}

	public virtual void TryOpen(GenericMachineInstanceRef machineRef)
	{
	}

	public void SetAlpha(float value)
	{
		this.canvasGroup.alpha = value;
	}

	public void SetBlocksRaycasts(bool value)
	{
		this.canvasGroup.blocksRaycasts = value;
	}

	/// <summary>
	/// Unlike SetBlocksRaycasts, this also turns keyboard and controller interaction on or off.
	/// </summary>
	public void SetInteractable(bool value)
	{
		this.canvasGroup.blocksRaycasts = value;
		this.canvasGroup.interactable = value;
	}

	public void ClearGridState()
	{
		if (EventSystem.current != null)
		{
			EventSystem.current.SetSelectedGameObject(null);
		}
	}

	public void RefreshCursor(bool visible)
	{
		Cursor.visible = visible;
	}

	public void ChangeCursorState(bool locked, bool confined, bool interactable, bool visible)
	{
		// Locked takes priority over confined, and with both false the cursor is free.
		// Interactivity is applied only when a canvas group exists.
		Cursor.lockState = (locked ? CursorLockMode.Locked : (confined ? CursorLockMode.Confined : CursorLockMode.None));
		Cursor.visible = visible;
		if (this.canvasGroup != null)
		{
			this.SetInteractable(interactable);
		}
	}

	public void RefreshMenu()
	{
		this.SoftRefresh();
	}

	/// <summary>
	/// Clears the open machine before the close hook runs, then fades out without closing the
	/// carousel.
	/// </summary>
	public void Close()
	{
		InventoryUIController.openMachine = default;
		this.OnClose(true);
		this.TransitionOut(false, false);
	}

	public void ResetInput()
	{
		this.ClearGridState();
	}

	public void BlipUI(int amt)
	{
		TLC.Audio.Click1.Create(this);
	}

	public TLC.Game game
	{
		get
		{
			return TLC.Game.instance;
		}
	}

	public TLC.Input.CGInputManager cginputManager
	{
		get
		{
			return TLC.Input.CGInputManager.instance;
		}
	}

	/// <summary>
	/// Each read searches the scene for a SystemLogUI and returns null when there is none.
	/// </summary>
	public SystemLogUI systemLog
	{
		get
		{
			return UnityEngine.Object.FindObjectOfType<SystemLogUI>();
		}
	}

	/// <summary>
	/// The two sets are exclusive: controller groups show when useController is true and
	/// mouse-and-keyboard groups otherwise. Null or empty lists are skipped.
	/// </summary>
	public void ToggleMouseOrControllerGroups(bool useController)
	{
		if (this.controllerCGs != null && this.controllerCGs.Count > 0)
		{
			foreach (CanvasGroup canvasGroup2 in this.controllerCGs)
			{
				canvasGroup2.gameObject.SetActive(useController);
				canvasGroup2.ToggleCanvasGroup(useController);
			}
		}
		if (this.mkbCGs != null && this.mkbCGs.Count > 0)
		{
			foreach (CanvasGroup canvasGroup3 in this.mkbCGs)
			{
				canvasGroup3.gameObject.SetActive(!useController);
				canvasGroup3.ToggleCanvasGroup(!useController);
			}
		}
	}

	[SerializeField]
	public CanvasGroup canvasGroup;
	[SerializeField]
	public Canvas myCanvas;
	[SerializeField]
	public GraphicRaycaster myRaycaster;
	public RectTransform topLevelRect;
	[SerializeField]
	public UnityEngine.UI.ScrollRect[] myScrollRects;
	[SerializeField]
	public bool showToolbar = true;
	[SerializeField]
	public bool showCursor = true;
	[SerializeField]
	public bool _isCarouselMenu;
	[SerializeField]
	public bool _inSeparateScene = true;
	[Header("MKB and Controller Groups")]
	[SerializeField]
	public List<CanvasGroup> controllerCGs;
	[SerializeField]
	public List<CanvasGroup> mkbCGs;
	/// <summary>
	/// Runtime-only transition flags, set when a transition starts and cleared by the end hooks.
	/// </summary>
	[NonSerialized]
	public bool inTransitionIn;
	[NonSerialized]
	public bool inTransitionOut;
	[NonSerialized]
	public Coroutine transitionInCoroutine;
	[NonSerialized]
	public Coroutine transitionOutCoroutine;
	public RectTransform containerForGroupsAndButtons;
	[NonSerialized]
	public bool CanProcessInput;
	public Transform baseXfm;
	[NonSerialized]
	public bool freezesGameTime;
}
