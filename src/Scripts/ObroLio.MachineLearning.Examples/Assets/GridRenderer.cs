/*
 * Grid renderer that Setup places, scales to the cell width, shows or hides, and gives a material
 * alpha in one call.
 */
using UnityEngine;

public class GridRenderer : AbstractGridRenderer
{
    public float cellWidth;
    public GridType gridType;
    public float alpha;
    public Renderer[] renderers;

    public void Setup(float cellWidth, Vector3 position, GridType gridType, bool visible, float alpha)
    {
        this.cellWidth = cellWidth;
        this.gridType = gridType;
        transform.position = position;
        transform.localScale = Vector3.one * cellWidth;
        gameObject.SetActive(visible);
        UpdateMatColorDictAlpha(alpha);
    }

    public void UpdateMatColorDictAlpha(float alpha)
    {
        this.alpha = alpha;
        // alpha is stored before this check, so it is kept even when materials are not updated.
        if (!canUpdateMaterials)
            return;
        // Renderers are gathered once and reused, so children added later are left out.
        renderers ??= GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            // Reading Renderer.material makes a per-renderer copy of the material.
            Color color = r.material.color;
            color.a = alpha;
            r.material.color = color;
        }
    }
}
