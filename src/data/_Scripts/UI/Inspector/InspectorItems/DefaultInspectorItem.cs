/*
 * A panel with only a serialized size, which InspectorUI shows for default, voxel and scannable
 * targets.
 */
using UnityEngine;

public class DefaultInspectorItem : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;
}
