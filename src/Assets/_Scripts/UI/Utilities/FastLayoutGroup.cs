/*
 * Places the active RectTransforms of uiElements one after another along this rect's width or
 * height, in edit mode as well as in play. UpdateLayout works only when dirty is set, which
 * OnEnable, OnDisable and ForceUpdate do before calling it. It starts the row half a padding in
 * from the near edge and hands off to the Cozy pass, which uses a fixed gap of padding, or to the
 * Equidistant pass, which widens the gap to spread the leftover space. Dimension changes call it
 * again only when updateWhenRectChanges is set.
 */
using NaughtyAttributes;
using Rewired;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FastLayoutGroup : UIBehaviour
{
    #region Enums

    public enum LayoutDirection
    {
        Horizontal,
        Vertical
    }

    public enum LayoutDensity
    {
        Equidistant,
        Cozy
    }

    #endregion
    #region Inspector
    
    /// <summary>
    /// Laid out in array order; inactive elements are skipped.
    /// </summary>
    public RectTransform[]      uiElements;
    
    [Space(10)]
    public LayoutDirection      direction;
    public LayoutDensity        density;
    /// <summary>
    /// The gap between neighbours in Cozy mode, and the minimum gap in Equidistant mode.
    /// </summary>
    public float                padding;
    public bool                 updateWhenRectChanges;

    #endregion
    #region Internal
    
    public RectTransform        rectTransform;
    public bool                 dirty;

    #endregion
    #region Unity Methods

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ContextMenu("Editor Awake")]
    protected override void Awake()
    {
        rectTransform = transform as RectTransform;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnEnable()
    {
        dirty = true;
        UpdateLayout();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnDisable()
    {
        dirty = true;
        UpdateLayout();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnRectTransformDimensionsChange()
    {
        if(updateWhenRectChanges)
            UpdateLayout();
    }

    #endregion
    #region Utility

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceUpdate()
    {
        dirty = true;
        UpdateLayout();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateLayout()
    {
        // Awake is called here when rectTransform is unset.
        if (rectTransform == null) Awake();

        if (!dirty) return;

        float rectSize = direction == LayoutDirection.Horizontal
                       ? rectTransform.rect.width
                       : rectTransform.rect.height;
        // Start point in local units: a rect 400 wide with padding 20 starts at -200 + 10 = -190.
        float baseStart   = rectSize * -.5f + padding * .5f;
        float actualStart = baseStart;

        // Check if active
        List<RectTransform> activeElements = new List<RectTransform>();
        foreach (RectTransform element in uiElements)
            if (element.gameObject.activeInHierarchy)
                activeElements.Add(element);

        // Calculate total size of elements together
        float totalSize = 0;
        // Element sizes come from sizeDelta along the layout axis.
        foreach (RectTransform element in activeElements)
            totalSize += direction == LayoutDirection.Horizontal
                       ? element.sizeDelta.x
                       : element.sizeDelta.y;

        // Calculate total size of padding space
        float paddingSize = rectSize - totalSize;

        // Depending on density type, alter equidistance based on remaining space
        if (density == LayoutDensity.Equidistant)
        {
            // Determine the padding between objects based on closest fit with equal distance between items
            int   paddingCount             = activeElements.Count - 1;
            // Each pass removes one padding from the leftover space and spreads the rest over the
            // gaps. Three elements 100 wide in 400 with padding 20 leave 100: the first pass
            // leaves 80, so the gap is 20 + 80 / 2 = 60; the second leaves 60, so it is 50, and
            // the loop ends. With no leftover space, or with one element, the gap stays at
            // padding.
            int   elementsWithPadding      = activeElements.Count - 1;
            float extraPaddingPerElement   = padding;

            // Keep trying to eat the padding
            while (paddingSize > 0 && elementsWithPadding > 0)
            {
                paddingSize -= padding;
                if(paddingSize > 0)
                    --elementsWithPadding;

                extraPaddingPerElement = padding + paddingSize / (float) Mathf.Max(paddingCount, 1);
            }

            UpdateLayoutEquidistant(actualStart, extraPaddingPerElement);
        }
        else
            UpdateLayoutCozy(actualStart);

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateLayoutCozy(float startPoint)
    {
        float LAST_START_POINT = startPoint;

        for (int i = 0; i < uiElements.Length; ++i)
        {
            if (!uiElements[i].gameObject.activeInHierarchy)
                continue;

            RectTransform transformElement = uiElements[i];

            // The cross-axis coordinate is 150 when that dimension exceeds 10, and otherwise minus
            // half of it, so a height of 8 gives -4.
            float XconstStart = rectTransform.rect.width > 10 ?  150 : rectTransform.rect.width * -.5f;
            float YconstStart = rectTransform.rect.height > 10 ? 150 : rectTransform.rect.height * -.5f;
            if (direction == LayoutDirection.Horizontal)
            {
                if (i > 0)
                {
                    Vector3 oldPos = uiElements[i - 1].anchoredPosition3D;
                    float   oldOffset = LAST_START_POINT;
                    // Each element starts at the previous start plus the previous element's size
                    // plus the gap.
                    LAST_START_POINT += uiElements[i-1].sizeDelta.x + padding;
                    startPoint = LAST_START_POINT;
                }

                // Horizontal rows pivot at top centre, and vertical columns at left middle.
                transformElement.pivot             = new Vector2(0.5f, 1);
                transformElement.anchoredPosition3D = new Vector3(startPoint, YconstStart, 0);
            }
            else
            {
                if (i > 0)
                {
                    Vector3 oldPos    = uiElements[i - 1].anchoredPosition3D;
                    float   oldOffset = LAST_START_POINT;
                    LAST_START_POINT += uiElements[i-1].sizeDelta.y + padding;
                    startPoint = LAST_START_POINT;
                }

                transformElement.pivot             = new Vector2(0, 0.5f);
                transformElement.anchoredPosition3D = new Vector3(XconstStart, startPoint, 0);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateLayoutEquidistant(float startPoint, float extraPaddingPerElement)
    {
        float LAST_START_POINT = startPoint;
        for (int i = 0; i < uiElements.Length; ++i)
        {
            if (!uiElements[i].gameObject.activeInHierarchy)
                continue;
            
            RectTransform transformElement = uiElements[i];

            float XconstStart = rectTransform.rect.width > 10 ? 150 : rectTransform.rect.width * -.5f;
            float YconstStart = rectTransform.rect.height > 10 ? 150 : rectTransform.rect.height * -.5f;
            if (direction == LayoutDirection.Horizontal)
            {
                if (i > 0)
                {
                    Vector3 oldPos    = uiElements[i - 1].anchoredPosition3D;
                    float   oldOffset = LAST_START_POINT;
                    // With the example gap of 50, three elements 100 wide start at -190, -40 and
                    // 110.
                    LAST_START_POINT += uiElements[i-1].sizeDelta.x + extraPaddingPerElement;
                    startPoint       = LAST_START_POINT;
                }

                transformElement.pivot             = new Vector2(0.5f, 1);
                transformElement.anchoredPosition3D = new Vector3(startPoint, YconstStart, 0);
            }
            else
            {
                if (i > 0)
                {
                    Vector3 oldPos    = uiElements[i - 1].anchoredPosition3D;
                    float   oldOffset = LAST_START_POINT;
                    LAST_START_POINT += uiElements[i-1].sizeDelta.y + extraPaddingPerElement;
                    startPoint       = LAST_START_POINT;
                }

                transformElement.pivot             = new Vector2(0, 0.5f);
                transformElement.anchoredPosition3D = new Vector3(XconstStart, startPoint, 0);
            }
        }
    }

    #endregion
}
