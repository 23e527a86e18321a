using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
#if UNITY_EDITOR
using UnityEditor;
#endif

using TMPro;
using NaughtyAttributes;
using GPUInstancer;

using UnityEngine.UI;
using GameAnalyticsSDK;
using Rewired;

[CreateAssetMenu(fileName = "EditorDefines", menuName = "Defines/Editor Defines", order = 1)]
public class EditorDefines : ScriptableObject
{
    public const string ASSET_PATH = "Assets/Prefabs/EditorDefines.asset";

    public static EditorDefines _instance;
    public static EditorDefines instance
    {
        get
        {
            if (_instance is null)
            {
#if UNITY_EDITOR
                _instance = AssetDatabase.LoadAssetAtPath<EditorDefines>(ASSET_PATH);

                if (_instance is null)
                    Debug.LogError($"Failed to load {ASSET_PATH}!");
#else
                Debug.LogError("Editor defines should be retrieved from the game build file.");
#endif
            }
            return _instance;
        }
    }

    [Serializable]
    public struct FontLocalization
    {
        public string locType;
        public TMP_FontAsset font;
    }

    [Tooltip("Materials used for CsgMeshVoxeland")]
    [FormerlySerializedAs("voxelMaterials")]
    public List<VoxelMeshMaterial> voxelMeshMaterials;
    public VoxelGroupHandleColorSet handleColors;

    [Tooltip("All the possible voxel types that can be encountered in the game in any biome. This is automatically populated via OnValidate calls")]
    public List<VoxelMaterial> voxelMaterials;
    [ReorderableList]
    public List<string> biomeNames;

    public Material templateVoxelandMaterial;
    public GameObject placeholderConveyorResourcePrefab;
    public Sprite placeholderUpgradeSprite;
    public Sprite placeholderKnowledgePanelEntrySprite;

    public GameObject networkManagerPrefab;

    [Header("Port Visuals")]
    public PortVisuals portInserterVisualsPrefab;
    public PortVisuals portAxleVisualsPrefab;
    public PortVisuals portHvcVisualsPrefab;

    [Header("Frobs")]
    public GameObject destructiblePlantPrefab;
    public GameObject destructibleRockPrefab;
    public GameObject scannablePrefab;
    public GameObject fragmentPrefab;
    public GameObject frobbableCollisionPrefab;
    public StreamableData upgradeFragmentTemplate;
    public StreamableData genericFragmentTemplate;
    public List<StreamableData> streamableProps;

    [Header("Non-outlined Materials")]
    public List<Material> nonOutlinedMaterials;

    [Header("Water Audio")]
    public FMODUnity.StudioEventEmitter riverAudioPrefab;

    [Header("Scene Lists")]
    public SceneList uiSceneList;

    public GPUInstancerPrefab testMapMarker;
    public GPUInstancerPrefab dynamicMapMarker;
    public GPUInstancerPrefab staticMapMarker;

    [Header("UID List")]
    public List<string> takenStreamableGUIDs;
    public List<ushort> takenStreamableUIDs;

    [Header("Miscellaneous")]
    public QuestTag questTagNone;

    public ShaderVariantCollection referenceGpuiShaderCollection;
    public ShaderVariantCollection liveGpuiShaderCollection;

    public List<FontLocalization> localizedFonts;

    public bool GetFontOverride(ref TMP_FontAsset font, string language)
    {
        if (localizedFonts != null)
        {
            for (int i = 0; i < localizedFonts.Count; ++i)
            {
                if (localizedFonts[i].locType == language)
                {
                    font = localizedFonts[i].font;
                    return true;
                }
            }
        }
        return false;
    }

    public static Material GetVoxelMaterial(VoxelActionType actionType)
    {
        List<VoxelMeshMaterial> voxelMats = instance.voxelMeshMaterials;
        for (int i = 0; i < voxelMats.Count; ++i)
        {
            if (voxelMats[i].action == actionType)
                return voxelMats[i].material;
        }

        return null;
    }

    public PortVisuals GetPortVisualsPrefab(PortType portType)
    {
        switch (portType)
        {
            case PortType.HighVoltage:
                return portHvcVisualsPrefab;
            case PortType.Axle:
                return portAxleVisualsPrefab;
            case PortType.Inserter:
                return portInserterVisualsPrefab;
            default:
                Debug.LogError("Port visuals prefab not defined for " + portType.ToString() + "!");
                return null;
        }
    }

    public void OnValidate()
    { 
        if (voxelMaterials is null) voxelMaterials = new List<VoxelMaterial>();
        voxelMaterials.Clear();

        if (voxelMeshMaterials is null) return;
        for (int i = 0; i < voxelMeshMaterials.Count; ++i)
        {
            VoxelMeshMaterial material = voxelMeshMaterials[i];

            // validate
            if (material.isTunnel && !material.tunnelMaterials)
            {
                Debug.LogError(this.name + " has isTunnel checked but no tunnel material!");
            }

            for (int j = 0; j < material.voxels.Count; ++j)
            {
                voxelMaterials.Add(material.voxels[j]);
                if (material.voxels[j].actionType == VoxelActionType.Extraction && (material.voxels[j].durabilityPoints % VoxelManager.DURABILITY_POINT_PER_CHARGE_LEVEL != 0))
                {
                    Debug.LogError("ID: " + material.voxels[j].typeID + " durability must be " + (material.voxels[j].durabilityPoints / VoxelManager.DURABILITY_POINT_PER_CHARGE_LEVEL) + "*20!");
                }

                if (material.voxels[j].typeID >= VoxelManager.CARVED_TYPE_START && material.voxels[j].actionType != VoxelActionType.ResourceDeposit)
                {
                    Debug.LogError("ID " + material.voxels[j].typeID + " is invalid for voxel type " + material.voxels[j].name + " (action type: " + material.voxels[j].actionType + ")");
                }
            }
        }

        // Sort voxel materials by ID
        {
            for (int i = 0; i < voxelMaterials.Count; ++i)
                for (int j = 0; j < voxelMaterials.Count; ++j)
                {
                    if (i == j)
                        continue;

                    if (voxelMaterials[j].typeID > voxelMaterials[i].typeID)
                    {
                        var temp = voxelMaterials[i];
                        voxelMaterials[i] = voxelMaterials[j];
                        voxelMaterials[j] = temp;
                    }

                    // Check for duplicate IDs
                    if (voxelMaterials[j].typeID == voxelMaterials[i].typeID && voxelMaterials[j] != voxelMaterials[i])
                    {
                        Debug.LogError($"Duplicate voxel type ID {voxelMaterials[j].typeID} for Voxel {voxelMaterials[j].name} and {voxelMaterials[i].name}");
                    }
                }
        }

        // Validate
        {
            int idCounter = 0;
            for (int i = 0; i < voxelMaterials.Count; ++i)
            {
                if (i == 0)
                {
                    idCounter = voxelMaterials[i].typeID;
                }
                else
                {
                    int nextID = voxelMaterials[i].typeID;
                    idCounter += VoxelManager.DURABILITY_POINT_PER_CHARGE_LEVEL;
                    int tolerance = VoxelManager.DURABILITY_POINT_PER_CHARGE_LEVEL - 1;
                    while (idCounter != nextID)
                    {
                        if (Math.Abs(idCounter - nextID) < tolerance)
                            throw new System.InvalidOperationException("Found broken voxel ID: " + nextID);

                        idCounter += VoxelManager.DURABILITY_POINT_PER_CHARGE_LEVEL;
                    }
                }
            }
        }
    }
}
