/*
 * Connects SettingsManager change events to one Voxeland terrain. Start adds the listeners and
 * OnDestroy removes the same method references. Texture quality becomes a high/low flag,
 * anisotropic level passes straight through, and mesh quality becomes a static LOD followed by a
 * full mesh rebuild.
 */
using Voxeland5;

using UnityEngine;
using UnityEngine.Serialization;

public class VoxelandSettingsUpdater : MonoBehaviour
{
    public Voxeland voxeland;
    public VoxelandMaterialQualitySettingsData materialQualitySettings;

    public void Start()
    {
        SettingsManager.Instance.OnTerrainTextureQualityChanged.AddListener(OnTerrainTextureQualityChanged);
        SettingsManager.Instance.OnAnisotropicTextureSettingChanged.AddListener(OnAnisotropicTextureSettingChanged);
        SettingsManager.Instance.OnVoxelMeshQualityChanged.AddListener(OnVoxelMeshQualitySettingsChanged);
    }

    public void OnDestroy()
    {
        SettingsManager.Instance.OnTerrainTextureQualityChanged.RemoveListener(OnTerrainTextureQualityChanged);
        SettingsManager.Instance.OnAnisotropicTextureSettingChanged.RemoveListener(OnAnisotropicTextureSettingChanged);
        SettingsManager.Instance.OnVoxelMeshQualityChanged.RemoveListener(OnVoxelMeshQualitySettingsChanged);
    }

    public void OnTerrainTextureQualityChanged()
    {
        // Only quality value 1 counts as high; every other value selects low.
        voxeland.ChangeMaterialsTextureQuality(SettingsManager.Instance.terrainTextureQuality == 1);
    }

    public void OnAnisotropicTextureSettingChanged()
    {
        voxeland.ChangeMaterialsAnisotropicFiltering(SettingsManager.Instance.anisotropicFilteringLevel);
    }
    
    public void OnVoxelMeshQualitySettingsChanged()
    {
        // meshLOD is static, so every Voxeland instance sees it. The order is: clear sectors, push
        // the LOD into the material, then mark meshes dirty for rebuild.
        Voxeland.meshLOD = SettingsManager.Instance.voxelMeshQuality;
        voxeland.ClearAllChunkSectors();
        voxeland.material.SetInt(VoxelandAccess.ID_LOD, Voxeland.meshLOD);
        voxeland.R_MarkDirtyForRebuild(new BoundsInt(position: new Vector3Int(int.MinValue, int.MinValue, int.MinValue), size: new Vector3Int(int.MaxValue, int.MaxValue, int.MaxValue)), VoxelandComponentTypes.Mesh);
    }
}
