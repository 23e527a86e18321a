using Voxeland5;

using UnityEngine;
using UnityEngine.Serialization;

public class VoxelandSettingsUpdater : MonoBehaviour
{
    public Voxeland voxeland;
    public VoxelandMaterialQualitySettingsData materialQualitySettings;

    /// <summary>
    /// The same three handlers are removed in OnDestroy, so none stays registered on
    /// SettingsManager after this object is gone.
    /// </summary>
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
        // Passes true only when terrainTextureQuality is exactly 1.
        voxeland.ChangeMaterialsTextureQuality(SettingsManager.Instance.terrainTextureQuality == 1);
    }

    public void OnAnisotropicTextureSettingChanged()
    {
        voxeland.ChangeMaterialsAnisotropicFiltering(SettingsManager.Instance.anisotropicFilteringLevel);
    }
    
    public void OnVoxelMeshQualitySettingsChanged()
    {
        voxeland.ChangeMaterialsAnisotropicFiltering(SettingsManager.Instance.anisotropicFilteringLevel);
    }
}
