/*
 * Holds baked data for a streamable prop: an id, light and renderable references, destructible and
 * scannable data, bounds, collider descriptions and spawn collections. The component removes
 * itself on its first Start. GetBounds turns the stored local bounds into a world axis-aligned
 * box. CreateColliderSettings builds a prop's collider list from FrobbableData colliders, or from
 * a fallback bounds box. It then appends the enabled optional box, capsule and sphere settings
 * from this component. GetSettingsAsCorrectType later scales each entry and zeroes the fields its
 * shape doesn't use.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;
using PropStreaming;

public class StreamableData : MonoBehaviour
{
    [EditInPrefabModeOnly] 
    public string displayName;

    [ReadOnly] 
    public ushort uniqueID;
    
    [ReadOnly] 
    public StreamableLight lights;
    
    [ReadOnly] 
    public bool hasLights;

    [ReadOnly] 
    public StreamableRenderable renderable;
    
    [ReadOnly] 
    public bool hasRenderable;

    [ReadOnly] 
    public bool hasFrobbable;

    [Space(10f), ReadOnly] 
    public bool isDestructible;
    
    [ReadOnly] 
    public DestructibleData destructibleData;

    [Space(10f), ReadOnly] 
    public bool isScannable;
    
    [ReadOnly] 
    public ScannableData scannableData;

    [Space(10f), ReadOnly] 
    public bool collideWithPlayer;

    [Space(10f), ReadOnly] 
    public Vector3 boundsSize;

    [ReadOnly] 
    public Vector3 boundsCenter;

    [Space(10f), ReadOnly]
    public ColliderData[] collisionData;

    [ReadOnly] 
    public SpawnDataCollection[] spawnDataCollections;

    [ReadOnly]
    public string registeredID;

    /// <summary>
    /// Per-collider snapshot. CreateColliderSettings casts colliderType to MpColliderType, and
    /// GetSettingsAsCorrectType passes colliderDirection on only for capsules.
    /// </summary>
    [System.Serializable]
    public struct ColliderData
    {
        public int colliderType;
        public Vector3 colliderOffset;
        public Vector3 colliderSize;
        public float colliderRadius;
        public float colliderHeight;
        public int colliderDirection;
        public Matrix4x4 matrix;
        public Quaternion rot;
        public Vector3 scale;
    }

    /// <summary>
    /// The center goes through the full matrix, but the extents are scaled only by scale and never
    /// rotated, so the box keeps the unrotated size. Example: boundsSize (2, 4, 2) with scale 3
    /// gives extents (3, 6, 3) and a box of size (6, 12, 6). Because both center plus and minus
    /// extents are encapsulated, a negative scale still yields a positive size.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Bounds GetBounds(in Matrix4x4 matrix, in float scale)
    {
        var extents = (boundsSize / 2f) * scale;

        var center = matrix.MultiplyPoint3x4(boundsCenter);

        var bounds = new Bounds(center, Vector3.zero);

        bounds.Encapsulate(center + extents);
        bounds.Encapsulate(center - extents);

        return bounds;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame of this first Start, after which the prop no
    /// longer carries this component.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        Destroy(GetComponent<StreamableData>());
    }

    [System.Serializable]
    public class MetaData
    {
        public bool denySdfQuery;
        public bool denyFrobbableQuery;
        public bool onMineDestroyHideUnhide;
        public float size;
        public int prefabId;
        public bool DoStripping;
        public int mpServerNetId;
        public int mpPropNetLookupIndex;
        public int resourceQuantity;
    }

    public MetaData _metaData = new MetaData();
    public Vector3 _position;
    public Quaternion _rotation = Quaternion.identity;
    public Vector3 _scale = Vector3.one;
    public bool _display;
    public bool _frobbable;
    public OptionalColliderSettings _boxColliderSettings;
    public OptionalColliderSettings _capsuleColliderSettings;
    public OptionalColliderSettings _sphereColliderSettings;

    public MetaData metaData => _metaData;

    /// <summary>
    /// Built from position and rotation only: _scale is left out, so the matrix always has unit
    /// scale.
    /// </summary>
    public Matrix4x4 packedTransform => Matrix4x4.TRS(_position, _rotation, Vector3.one);

    [System.Serializable]
    public class OptionalColliderSettings
    {
        public bool enabled;
        public MpColliderType type;
        public Vector3 center;
        public Vector3 size;
        public float radius;
        public float height;
        public int direction;

        /// <summary>
        /// center is scaled for every type. Box keeps only size; Sphere keeps only radius; Capsule
        /// keeps radius, height and direction; every other output is zero. Example: a capsule with
        /// radius 0.5 and height 2 at scale 2 gives radius 1, height 4 and size zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetSettingsAsCorrectType(out Vector3 center, out Vector3 size, out float radius, out float height, out int direction, float scale)
        {
            center = this.center * scale;
            size = type == MpColliderType.Box ? this.size * scale : Vector3.zero;
            radius = type == MpColliderType.Box ? 0f : this.radius * scale;
            height = type == MpColliderType.Capsule ? this.height * scale : 0f;
            direction = type == MpColliderType.Capsule ? this.direction : 0;
        }
    }

    public class ColliderSettings
    {
        public OptionalColliderSettings[] collisionData;
    }

    /// <summary>
    /// frobbableData must be non-null. Entries come in a fixed order. First come the frob
    /// colliders, all enabled; when there are none, a single box from the frob bounds is used,
    /// enabled only if boundsSize isn't zero. Then come the optional box, capsule and sphere
    /// settings. Example: two frob colliders plus an enabled capsule setting give three entries.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ColliderSettings CreateColliderSettings(StreamableData data, FrobbableData frobbableData)
    {
        var settings = new List<OptionalColliderSettings>();
        if (frobbableData.collisionData != null && frobbableData.collisionData.Length > 0)
        {
            foreach (var collider in frobbableData.collisionData)
            {
                settings.Add(new OptionalColliderSettings
                {
                    enabled = true,
                    type = (MpColliderType)collider.colliderType,
                    center = collider.colliderOffset,
                    size = collider.colliderSize,
                    radius = collider.colliderRadius,
                    height = collider.colliderHeight,
                    direction = collider.colliderDirection
                });
            }
        }
        else
        {
            settings.Add(new OptionalColliderSettings { enabled = frobbableData.boundsSize != Vector3.zero, type = MpColliderType.Box, center = frobbableData.boundsCenter, size = frobbableData.boundsSize });
        }

        AddOptionalColliderSettings(settings, data._boxColliderSettings, MpColliderType.Box);
        AddOptionalColliderSettings(settings, data._capsuleColliderSettings, MpColliderType.Capsule);
        AddOptionalColliderSettings(settings, data._sphereColliderSettings, MpColliderType.Sphere);

        return new ColliderSettings { collisionData = settings.ToArray() };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddOptionalColliderSettings(List<OptionalColliderSettings> settings, OptionalColliderSettings optional, MpColliderType type)
    {
        if (optional != null && optional.enabled)
        {
            optional.type = type;
            settings.Add(optional);
        }
    }
}
