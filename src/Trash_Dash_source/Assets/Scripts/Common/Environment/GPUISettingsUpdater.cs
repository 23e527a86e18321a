/*
 * Keeps GPU Instancer rendering in step with the LOD dithering quality setting by listening to
 * QualityLevelManager's change event for as long as this component exists. Setting 0 turns on LOD
 * and camera fade, 1 keeps LOD but turns off fade, and 2 turns both off; any other value changes
 * nothing. Each handled case pushes the flags with UpdateAllRenderers.
 */
using GPUInstancer;
using UnityEngine;

public class GPUISettingsUpdater : MonoBehaviour
{
    public GPUInstancerPrefabManager manager;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDestroy stops the manager from calling into a
    /// destroyed component. The setting is applied only when it changes, not at start.
    /// </summary>
    public void Start() => QualityLevelManager.Instance.LODDitheringSettingChanged += OnLODDitheringSettingChanged;

    public void OnDestroy() => QualityLevelManager.Instance.LODDitheringSettingChanged -= OnLODDitheringSettingChanged;

    public void OnLODDitheringSettingChanged()
    {
        if (QualityLevelManager.Instance.LODDitheringSetting == 0)
        {
            manager.useLOD = true;
            manager.cameraFade = true;
            manager.UpdateAllRenderers();
        }
        else if (QualityLevelManager.Instance.LODDitheringSetting == 1)
        {
            manager.useLOD = true;
            manager.cameraFade = false;
            manager.UpdateAllRenderers();
            // Radial buffers are destroyed only in the two modes without camera fade, and only
            // when the manager's radialBufferData is set.
            if (manager.radialBufferData)
            {
                GPUInstancerAPI.DestroyRadialBuffersWithPrefabManager(manager);
            }
        }
        else if (QualityLevelManager.Instance.LODDitheringSetting == 2)
        {
            manager.useLOD = false;
            manager.cameraFade = false;
            manager.UpdateAllRenderers();
            if (manager.radialBufferData)
            {
                GPUInstancerAPI.DestroyRadialBuffersWithPrefabManager(manager);
            }

        }
    }
}
