/*
 * Hosts the carousel that pages through registered CarouselMenu screens, with a title, a row of
 * pips, left and right arrows and a popup for choosing the quick access menu. Menus join through
 * RegisterMenuToList, and their list order is the page order that menuIndex indexes.
 * OpenCarouselMenu registers the given menu with UIMenuManager, selects its page and shows the
 * top-level rect. SetMenuIndex makes only the chosen page visible and clickable, then calls
 * Refresh to rebuild the header. The quick access index is stored in PlayerPrefsGeneralized under
 * "quick_access_menu_index"; Init resets it to 0 and SwitchQuickAccessMenu writes it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CarouselUI : MonoBehaviour
{
    /// <summary>
    /// Holds the most recent CarouselUI to run Awake; a second instance overwrites it.
    /// </summary>
    public static CarouselUI instance;

    public void Awake() {
        instance = this;
    }

    [Serializable]
    public class CarouselMenuInfo
    {
        public CarouselMenu myMenu;
        public string menuTitleHash;
    }
    [NonSerialized]
    [Space(10)]
    public List<CarouselMenuInfo> carouselMenus = new();
    [SerializeField] Canvas _myCanvas;
    [SerializeField] GraphicRaycaster myRaycaster;
    [SerializeField] RectTransform topLevelRect;

    [SerializeField] TextMeshProUGUI currentMenuTitle;
    [SerializeField] RectTransform pipsParent;
    [Space(10)]
    [SerializeField] CarouselMenuPip menuPipPrefab;
    [SerializeField] float pipPadding;

    [Space(10)]
    [SerializeField] MouseInteraction leftArrow;
    [SerializeField] MouseInteraction rightArrow;

    [Space(10)]
    [SerializeField] CanvasGroup changeQuickAccessCG;
    [SerializeField] TextMeshProUGUI changeQuickAccessMessage;
    [SerializeField] TextMeshProUGUI confirmChangeAccessText;
    [SerializeField] TextMeshProUGUI cancelChangeAccessText;

    [Header("MKB and Controller Groups")]
    [SerializeField] List<CanvasGroup> controllerCGs;
    [SerializeField] List<CanvasGroup> mkbCGs;

    public bool hasInit = false;
    Vector2 menuPipPrefabSize;
    List<CarouselMenuPip> pips = new();
    /// <summary>
    /// Counts the enum values before MAX_NUM_MENUS, not the registered menus. The enum lists None
    /// through Map, so the value is 12.
    /// </summary>
    public int numCarouselMenus => (int)CarouselMenu.CarouselMenuType.MAX_NUM_MENUS;
    public int menuIndex;
    public int tempQuickAccessIndex;

    public int quickAccessIndex { get => PlayerPrefsGeneralized.GetInt("quick_access_menu_index"); }

    public CarouselMenu quickAccessMenu
    {
        // List indexing throws if the stored index is outside carouselMenus, for example before
        // any menu has registered.
        get => carouselMenus[PlayerPrefsGeneralized.GetInt("quick_access_menu_index")].myMenu;
    }

    [NonSerialized]
    bool _isOpen;
    public bool isOpen => _isOpen;

    UIMenu registeredMenu;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // Init is public and guarded, so it may already have run; in that case this call does
        // nothing.
        if (hasInit == false)
            Init();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitCameraReference(Camera cam)
    {
        _myCanvas.worldCamera = cam;
        _myCanvas.planeDistance = 0.65f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init()
    {
        if (hasInit == true)
            return;

        hasInit = true;
        _isOpen = false;
        // The carousel starts closed and hidden until OpenCarouselMenu shows it.
        topLevelRect.gameObject.SetActive(false);

        // Caches the prefab pip's size for the spacing math in Refresh.
        menuPipPrefabSize = menuPipPrefab.myXfm.sizeDelta;

        // this is to ensure when we hard reboot the game the quick access menu index doesnt break the mod menu state
        PlayerPrefsGeneralized.SetInt("quick_access_menu_index", 0);

        changeQuickAccessCG.alpha = 0f;
        changeQuickAccessCG.gameObject.SetActive(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterMenuToList(CarouselMenu menu, string titleHash)
    {
        carouselMenus.Add(new CarouselMenuInfo()
        {
            myMenu = menu,
            menuTitleHash = titleHash
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenCarouselMenu(UIMenu menu)
    {
        // The menu is registered and transitioned in before SetMenuIndexByMenu, which sets the
        // alpha and raycaster of every registered page. The opened page therefore ends visible
        // only if it is in carouselMenus. If it is not, menuIndex keeps its previous value.
        UIMenuManager.RegisterUIMenu(menu);
        registeredMenu = menu;
        this._isOpen = true;
        menu.TransitionIn();
        SetMenuIndexByMenu(menu);
        Refresh();
        topLevelRect.gameObject.SetActive(true);
        // Unlocks the cursor so the mouse can reach the carousel.
        Cursor.lockState = CursorLockMode.None;
        Debug.Log(menuIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenSwitchQuickAccessPopup(int newQuickAccessIndex)
    {
        // The pending index is held here until the player confirms; only SwitchQuickAccessMenu
        // writes it to preferences.
        tempQuickAccessIndex = newQuickAccessIndex;
        // The message is the localized change text formatted with the target menu's title, which
        // is fetched through the "text_db_reference" pattern.
        changeQuickAccessMessage.text = "ModMenuCarousel_ChangeQA".LocFormat(
            FastComplexString.GetString("text_db_reference", ("string_hash", carouselMenus[newQuickAccessIndex].menuTitleHash)));

        // The arrows are disabled while the popup is open, so the page cannot change underneath
        // it. Both ways out of the popup re-enable them.
        rightArrow.enabled = false;
        leftArrow.enabled = false;
        changeQuickAccessCG.gameObject.SetActive(true);
        changeQuickAccessCG.alpha = 1f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SwitchQuickAccessMenu()
    {
        rightArrow.enabled = true;
        leftArrow.enabled = true;
        changeQuickAccessCG.alpha = 0f;
        changeQuickAccessCG.gameObject.SetActive(false);
        // Confirming saves the pending index and then closes the whole carousel.
        PlayerPrefsGeneralized.SetInt("quick_access_menu_index", tempQuickAccessIndex);
        CloseCarouselMenu();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DismissSwitchQuickAccessPopup()
    {
        rightArrow.enabled = true;
        leftArrow.enabled = true;
        changeQuickAccessCG.alpha = 0f;
        changeQuickAccessCG.gameObject.SetActive(false);

        // Cancelling also stores "0" under "local_mod_menu_input_enabled_storage" before closing.
        PlayerPrefsGeneralized.SetString("local_mod_menu_input_enabled_storage", "0");

        CloseCarouselMenu();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CloseCarouselMenu()
    {
        // Removes the menu remembered when the carousel opened, but transitions out the page at
        // the current menuIndex. After the player has paged, these can be different menus.
        UIMenuManager.menus.Remove(registeredMenu);
        carouselMenus[menuIndex].myMenu.TransitionOut(false);
        this._isOpen = false;
        topLevelRect.gameObject.SetActive(false);

        // The cursor is left unlocked on close as well.
        Cursor.lockState = CursorLockMode.None;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Refresh(bool hardRefresh = false)
    {
        // Reads the stored quick access index once per refresh; this local hides the property of
        // the same name.
        int quickAccessIndex = PlayerPrefsGeneralized.GetInt("quick_access_menu_index");
        // Each arrow is disabled at its end of the list: with 5 menus, left is off at index 0 and
        // right is off at index 4.
        leftArrow.GetComponent<Button>().enabled = menuIndex != 0;
        rightArrow.GetComponent<Button>().enabled = menuIndex < carouselMenus.Count - 1;

        currentMenuTitle.text = carouselMenus[menuIndex].menuTitleHash.Loc();

        // Destroys surplus pips from the front, then instantiates any missing ones, so pips and
        // carouselMenus always end up the same length.
        int delta = Mathf.Max(0, pips.Count - carouselMenus.Count);
        for (int i = 0; i < delta; i++)
        {
            Destroy(pips[0].gameObject);
            pips.RemoveAt(0);
        }

        for (int i = pips.Count; i < carouselMenus.Count; i++)
        {
            pips.Add(Instantiate(menuPipPrefab, pipsParent));
        }

        const float colsPerRow = 13;
        // The spacing step shrinks as pips are added: step = (pip size + padding) / count × 7. A
        // 20×20 pip with padding 8 and 4 pips gives 28 / 4 × 7 = 49 units per step. A single pip
        // gets no spacing.
        Vector2 deltaMove = pips.Count > 1 ? ((menuPipPrefabSize + Vector2.one * pipPadding) / pips.Count) * 7f : Vector2.zero;

        for (int i = 0; i < pips.Count; i++)
        {
            // Pips are laid out in rows of 13: xx is the row and yy the column, so pip 15 sits in
            // row 1, column 2.
            float xx = Mathf.Floor(i / colsPerRow);
            float yy = i % colsPerRow;
            // The column term cancels for the selected pip, which therefore sits at xOffset, and
            // the other pips shift as menuIndex changes. With menuIndex 2 and a step of 49, row 0
            // has xOffset = (2 / 13) × 49 × 15.5 ≈ 116.8, so pip 2 sits at 116.8 and pip 0 at
            // about 18.8.
            float xOffset = ((menuIndex / colsPerRow) - xx) * Mathf.Max(1f, deltaMove.x) * (colsPerRow + 2.5f);
            pips[i].myXfm.anchoredPosition = new Vector2(xOffset + deltaMove.x * yy - (menuIndex % colsPerRow) * deltaMove.x, -deltaMove.y * xx);

            // The selected pip is never grayed out; any other pip is grayed out only when it is at
            // the quick access index.
            if (i == menuIndex)
                pips[i].SetSelected(true, false);
            else
                pips[i].SetSelected(false, quickAccessIndex != i ? false : true);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ReturnCarousel()
    {
        // Reaches the carousel through UIManager rather than through the instance field, and
        // closes it only if it is open.
        CarouselUI carouselUI = UIManager.instance.carouselUI;
        if (carouselUI.isOpen)
            carouselUI.CloseCarouselMenu();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessInput()
    {
        // Each arrow's second argument repeats the end-of-list checks that Refresh applies to the
        // arrows.
        MouseInteraction.CheckMouseIntersect(leftArrow, menuIndex != 0, () => TryDecrementCarouselMenu());
        MouseInteraction.CheckMouseIntersect(rightArrow, menuIndex < carouselMenus.Count - 1, () => TryIncrementCarouselMenu());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMenuIndexByMenu(UIMenu menu)
    {
        // Searches by reference and stops at the first match. If no menu matches, menuIndex is
        // unchanged and Refresh is skipped.
        for (int i = 0; i < carouselMenus.Count; i++)
        {
            if (carouselMenus[i].myMenu == menu)
            {
                SetMenuIndex(i);
                return;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMenuIndex(int index)
    {
        for (int i = 0; i < carouselMenus.Count; i++)
        {
            bool flag = i == index;
            CarouselMenu myMenu = carouselMenus[i].myMenu;
            // Hidden pages keep their objects active but have alpha 0 and a disabled raycaster, so
            // they cannot receive clicks.
            myMenu.myRaycaster.enabled = flag;
            myMenu.canvasGroup.alpha = flag ? 1f : 0f;     
        }

        menuIndex = index; 
        // menuIndex is set before Refresh so that the title, arrows and pips reflect the new page.
        Refresh();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TryIncrementCarouselMenu()
    {
        if (menuIndex < carouselMenus.Count - 1)
        {
            SetMenuIndex(menuIndex + 1);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TryDecrementCarouselMenu()
    {
        if (menuIndex > 0)
        {
            SetMenuIndex(menuIndex - 1);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ToggleMouseOrControllerGroups(bool useController)
    {
        for (int i = 0; i < controllerCGs.Count; i++)
        {
            // The controller groups and the mouse-and-keyboard groups are switched opposite to
            // each other, by alpha only.
            controllerCGs[i].alpha = useController == true ? 1f : 0f;
        }

        for (int i = 0; i < mkbCGs.Count; i++)
        {
            mkbCGs[i].alpha = useController == true ? 0f : 1f;
        }
    }

    /// <summary>The carousel header's view that the game scene held: its canvas, title, pips, arrows and quick access popup.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static CarouselUI CreateView(Transform parent)
    {
        // The pip prefab is created as a disabled child so that Refresh can instantiate copies
        // from it. Each arrow gets a Button because Refresh reads one with GetComponent.
        var carousel = new GameObject("CarouselUI").AddComponent<CarouselUI>();
        carousel.transform.SetParent(parent);
        carousel._myCanvas = carousel.gameObject.AddComponent<Canvas>();
        carousel.myRaycaster = carousel.gameObject.AddComponent<GraphicRaycaster>();
        carousel.topLevelRect = new GameObject("TopLevel").AddComponent<RectTransform>();
        carousel.topLevelRect.gameObject.transform.SetParent(carousel.transform);
        carousel.currentMenuTitle = new GameObject("Title").AddComponent<TextMeshProUGUI>();
        carousel.currentMenuTitle.transform.SetParent(carousel.transform);
        carousel.pipsParent = new GameObject("Pips").AddComponent<RectTransform>();
        carousel.pipsParent.gameObject.transform.SetParent(carousel.transform);
        carousel.menuPipPrefab = CarouselMenuPip.CreateView(carousel.transform);
        carousel.menuPipPrefab.gameObject.SetActive(false);
        carousel.leftArrow = new GameObject("LeftArrow").AddComponent<MouseInteraction>();
        carousel.rightArrow = new GameObject("RightArrow").AddComponent<MouseInteraction>();
        foreach (var arrow in new[] { carousel.leftArrow, carousel.rightArrow })
        {
            arrow.transform.SetParent(carousel.transform);
            arrow.gameObject.AddComponent<Button>();
        }
        carousel.changeQuickAccessCG = new GameObject("ChangeQuickAccess").AddComponent<CanvasGroup>();
        carousel.changeQuickAccessCG.transform.SetParent(carousel.transform);
        carousel.changeQuickAccessMessage = new GameObject("Message").AddComponent<TextMeshProUGUI>();
        carousel.changeQuickAccessMessage.transform.SetParent(carousel.changeQuickAccessCG.transform);
        return carousel;
    }
}
