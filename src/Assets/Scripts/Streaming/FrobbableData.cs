/*
 * Asset describing a streamed prop: optional destructible and scannable data, interaction and
 * collision flags, and collider definitions. GetBounds builds a temporary StreamableData from a
 * transform and scale, turns this asset's collider data into collider settings and merges every
 * enabled sphere, box and capsule into one box.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[CreateAssetMenu(fileName = "Frobbable Data_", menuName = "Prop Data/Frobbable Data")]
public class FrobbableData : ScriptableObject
{
    [Space(10)]
    public bool isDestructible;
    [NaughtyAttributes.ShowIf(nameof(isDestructible))] public DestructibleData destructibleData;
    [Space(10)]
    public bool isScannable;
    [NaughtyAttributes.ShowIf(nameof(isScannable))] public ScannableData scannableData;
    [Space(10)]
    public bool isInteractable;
    [Space(10)]
    public bool collideWithPlayer;
    [Space(10)]
    [NaughtyAttributes.ReadOnly] public Vector3 boundsSize;
    [NaughtyAttributes.ReadOnly] public Vector3 boundsCenter;
    [Space(10)]
    public StreamableData.ColliderData[] collisionData;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Bounds GetBounds(in Matrix4x4 matrix, in float scale)
    {
        // The clone has destructible, scannable and collision data removed before it is passed to
        // CreateColliderSettings.
        var frobbableDataClone = Instantiate(this);
        frobbableDataClone.destructibleData = null;
        frobbableDataClone.scannableData = null;
        frobbableDataClone.collisionData = null;
        var streamedData = new StreamableData
        {
            _position = matrix.GetPosition(),
            _rotation = matrix.rotation,
            _scale = new Vector3(scale, scale, scale),
            _metaData = null,
            _display = false,
            _frobbable = true,
            _boxColliderSettings = new StreamableData.OptionalColliderSettings { enabled = false },
            _capsuleColliderSettings = new StreamableData.OptionalColliderSettings { enabled = false },
            _sphereColliderSettings = new StreamableData.OptionalColliderSettings { enabled = false },
        };
        var listOfColliderDatas = StreamableData.CreateColliderSettings(streamedData, frobbableDataClone).collisionData;
        // The box starts at the origin with zero size and only grows, so the result always
        // contains the origin: a single box centred at (2, 0, 0) with size 1 gives min (0, -0.5,
        // -0.5) and max (2.5, 0.5, 0.5).
        var localBounds = new Bounds();
        for (int j = 0; j < listOfColliderDatas.Length; ++j)
        {
            var collDat = listOfColliderDatas[j];
            if (collDat.enabled)
            {
                // The scale is passed on so the settings come back scaled.
                collDat.GetSettingsAsCorrectType(out var center, out var size, out var radius, out var height, out var direction, scale);

                if (collDat.type == MpColliderType.Sphere)
                {
                    // A sphere covers a cube of side twice its radius, so radius 0.5 gives size 1.
                    var sphereBounds = new Bounds(center, new Vector3(radius * 2, radius * 2, radius * 2));
                    localBounds.min = Vector3.Min(localBounds.min, sphereBounds.min);
                    localBounds.max = Vector3.Max(localBounds.max, sphereBounds.max);
                }
                else if (collDat.type == MpColliderType.Box)
                {
                    var boxBounds = new Bounds(center, size);
                    localBounds.min = Vector3.Min(localBounds.min, boxBounds.min);
                    localBounds.max = Vector3.Max(localBounds.max, boxBounds.max);
                }
                else if (collDat.type == MpColliderType.Capsule)
                {
                    // Direction picks the long axis (0 = x, 1 = y, otherwise z): height 4, radius
                    // 1 and direction 1 give extents (1, 2, 1), size (2, 4, 2).
                    var extents = direction == 0 ? new Vector3(height / 2f, radius, radius) : direction == 1 ? new Vector3(radius, height / 2f, radius) : new Vector3(radius, radius, height / 2f);
                    var capBounds = new Bounds(center, extents * 2f);
                    localBounds.min = Vector3.Min(localBounds.min, capBounds.min);
                    localBounds.max = Vector3.Max(localBounds.max, capBounds.max);
                }
            }
        }

        return localBounds;
    }
}
