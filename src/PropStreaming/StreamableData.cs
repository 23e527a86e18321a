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

    public MetaData metaData => _metaData;

    public Matrix4x4 packedTransform => Matrix4x4.TRS(_position, _rotation, Vector3.one);
}
