/*
 * Asset describing how prefabs are scattered. It sets which prefab options exist, what surfaces
 * they may spawn on, and the rotation, scale, slope and displacement ranges used at placement. The
 * inspector groups these under foldouts and hides dependent fields until their toggles are on.
 * Apart from returning outProtections, the class only stores values.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Placement Definition", menuName = "Placement Definition", order = 0)]
public class PlacementDefinition : ScriptableObject
{
    public PlacementInfoCard placementInfoCard;
    /// <summary>
    /// None is the default for slopeMatch. The other three members differ in which axis faces away
    /// from the surface and which may rotate.
    /// </summary>
    public enum SlopeMatchType {
        None,
        Y_Rotate_Forward,
        Free_Rotate_Up,
        Free_Rotate_Forward
    }
    
    public PrefabOption[] prefabOptions;
    [Foldout("Spawn Options")]
    [Tooltip("If checked, this object will spawn on voxels")]
    public bool spawnOnVoxels;
    
    /// <summary>
    /// Visible only when spawnOnVoxels is on. ShowIf only hides the field, so its value stays
    /// serialized while hidden.
    /// </summary>
    [Foldout("Spawn Options"), ShowIf("spawnOnVoxels"), Tooltip("If checked, object will only spawn on voxels of specified mats")]
    public bool limitToMaterials;
    /// <summary>
    /// Inspector toggle that reveals voxelMaterials. It has no Foldout, so it appears outside the
    /// Spawn Options group.
    /// </summary>
    public bool showVoxMatsList = false;
    [Foldout("Spawn Options"), ShowIf("showVoxMatsList")]
    public List<VoxelMaterial> voxelMaterials;
    [Foldout("Spawn Options"), Tooltip("If checked, this object will spawn on objects")]
    public bool spawnOnObjects;
    [Foldout("Spawn Options"), Tooltip("If checked, this object will spawn in No-Spawn Zones")]
    public bool ignoreNoSpawnZones;

    [HideInInspector]
    public GameObject[] prefabs;
    
    
    /// <summary>
    /// Each range stores its minimum in x and its maximum in y, in degrees; the slider keeps both
    /// within −180 to 180.
    /// </summary>
    [Foldout("Transformation Options"), MinMaxSlider(-180, 180)]
    public Vector2 xRotationRange;
    [Foldout("Transformation Options"), MinMaxSlider(-180, 180)]
    public Vector2 yRotationRange;
    [Foldout("Transformation Options"), MinMaxSlider(-180, 180)]
    public Vector2 zRotationRange;
    [Foldout("Transformation Options"), Tooltip("If unchecked, the prefab rotation will be reset to 0 before applying new transformations")]
    public bool respectPrefabOrientation;
    [Foldout("Transformation Options"), Tooltip("Which axis to rotate to face away from the surface, and which axes to rotate around.")]
    public SlopeMatchType slopeMatch = SlopeMatchType.None;
    [Foldout("Transformation Options"), Tooltip("The range of surface normals (measured relative to the ray origin) that will support an object."), MinMaxSlider(0, 90)]
    public Vector2 allowedSlope;
    [Foldout("Transformation Options"), Tooltip("If unchecked, the prefab scale will be reset to 1 before applying new transformations")]
    public bool respectPrefabScale;
    /// <summary>
    /// Both default to 1, so by default the range holds a single value.
    /// </summary>
    [Foldout("Transformation Options")]
    public float minScale = 1;
    [Foldout("Transformation Options")]
    public float maxScale = 1;
    [Foldout("Transformation Options"), Tooltip("How far to adjust the object along the hit normal after placement"), MinMaxSlider(-1, 1)]
    public Vector2 normalDisplaceRange;
    /// <summary>
    /// The Min attribute keeps inspector input at or above 0.0001, so the multiplier cannot be set
    /// to zero there.
    /// </summary>
    [Foldout("Transformation Options"), Tooltip("Temporarily multiply the object's size by this amount when testing whether it fits"), Min(0.0001f)]
    public float collisionFudgeMultiplier = 1.0f;
    /// <summary>
    /// Not serialized, so it is not saved with the asset and starts as false.
    /// </summary>
    [System.NonSerialized]
    public bool useThrowExtent;

    public OutProtections outProtections;

    public OutProtections GetOutProtections()
    {
        return outProtections;
    }
}
