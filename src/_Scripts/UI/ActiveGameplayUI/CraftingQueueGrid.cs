/*
 * Stores the grid layout, canvas group, icon size, icon prefab and overflow text for a
 * crafting-queue display, with a serialized icon list and a CraftingQueue reference; it declares
 * no methods.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CraftingQueueGrid : MonoBehaviour {
    [SerializeField]
    public GridLayoutGroup grid;

    [SerializeField]
    public CanvasGroup canvasGroup;

    [SerializeField]
    public Vector2 iconSize;

    [SerializeField]
    public CraftingQueueIcon craftingIconPrefab;

    [SerializeField]
    public TextMeshProUGUI moreInQueueText;

    [SerializeField]
    [Space(10f)]
    public List<CraftingQueueIcon> craftingIcons;

    public CraftingQueue playerCraftingQueue;
}
