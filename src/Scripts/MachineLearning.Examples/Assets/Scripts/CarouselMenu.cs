using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class CarouselMenu : UIMenu
{
    public enum CarouselMenuType
    {
        None,
        TechTree,
        Databank,
        Log,
        Journal,
        Crafting,
        Guide,
        Power,
        Echosketch,
        Inventory,
        Hotbar,
        Map,

        MAX_NUM_MENUS
    }

    public CarouselMenuType menuType;
    public Sprite menuIcon;
    public string shortKey;
    public bool visibleInMenuIcons = true;

    [NonSerialized]
    public NotificationMenuIconUI menuIconUI;

    [NonSerialized]
    public string carouselTitle;
    public string carouselTitleHash;

    public GameState gs;

    public Dictionary<Vector2Int, GameObject> _controllerIndeces = new();
    public Vector2Int _controllerCoordinates;

    public Component currentMenu;

    public bool usingController => InControlManager.instance.usingController;
    public UIMenu menu => UIMenuManager.menuOnTop;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RegisterMenu()
    {
        base.RegisterMenu();
        gs = GameState.instance;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Open()
    {
        UIManager.instance.carouselUI.OpenCarouselMenu(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Close(bool closeCarousel = false)
    {
        if (closeCarousel == true){
            UIManager.instance.carouselUI.CloseCarouselMenu();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void LateUpdate()
    {
        if(UIManager.instance.carouselUI.isOpen == false)
            Close(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSelectableObject()
    {
        if (_controllerIndeces.TryGetValue(_controllerCoordinates, out GameObject selectable))
            EventSystem.current.SetSelectedGameObject(selectable);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StepAhead(RectTransform target)
    {
        EventSystem.current.SetSelectedGameObject(target.gameObject);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetKBMenuOpenInput()
    {
#if UNITY_PS5
        return "<sprite name=\"@PS5Button_02\">";
#elif UNITY_XBOXSERIES
        return "<sprite name=\"@Button_02\">";
#endif
        return PlayerSaveData.GetControlScheme() == InputSchemes.KB
            ? "<sprite name=\"@KB_i\">" : (PlayerSaveData.GetControllerTypeIsPS() == true
            ? "<sprite name=\"@PS5Button_02\">" : "<sprite name=\"@Button_02\">");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InputRemappedCallback()
    {
        ((KeyValueInfoMenu)GameState.instance.keyValueInfoMenu).FeedbackChangedCallback(GetKBMenuOpenInput());
    }
}
