/*
 * Fills the fixed icon array at startup from the carousel's menus in their order, skipping menus
 * not marked visibleInMenuIcons and hiding every icon left over. The array needs at least as many
 * entries as there are visible menus.
 */
using UnityEngine;

public class NotificationUI : MonoBehaviour
{
    [SerializeField] public RectTransform iconContainerXfm;
    [SerializeField] public float iconSpacing;

    [SerializeField] public NotificationMenuIconUI[] icons;

    [SerializeField] public Canvas myCanvas;
    [SerializeField] public RectTransform topLevelRect;

    #region Unity
    public void Start()
    {
        InitMenuIcons();
    }
    #endregion

    #region Initialization Methods
    public void InitMenuIcons()
    {
        CarouselMenu[] menus = GameState.instance.carouselUI.carouselMenus.ConvertAll(m => m.myMenu).ToArray();
        int nDisplayed = 0;

        for (int i = 0; i < menus.Length; i++)
        {
            CarouselMenu menu = menus[i];
            if (!menu.visibleInMenuIcons) continue;

            // nDisplayed advances only for shown menus, so visible menus fill icons from index 0
            // with no gaps.
            icons[nDisplayed].Set(menu);
            nDisplayed += 1;
        }

        for (int i = nDisplayed; i < icons.Length; i++)
        {
            icons[i].gameObject.SetActive(false);
        }
    }
    #endregion
}
