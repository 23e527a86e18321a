/*
 * Asset holding pairs of high- and low-quality terrain materials. GetQualityMaterial scans the
 * pairs in order and returns sourceMaterial's counterpart for the requested quality. A material
 * not found on the opposite side, such as asking for high with an already high material, comes
 * back unchanged.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "VoxelandMaterialQualitySettingsData", menuName = "Voxel Terrain/Voxeland Material Quality SettingsData", order = 1)]
public class VoxelandMaterialQualitySettingsData : ScriptableObject
{
    public VoxelandMaterialLookup[] materialLookup;

    public Material GetQualityMaterial(Material sourceMaterial, bool high)
    {
        // If a material appears in several pairs, the first matching pair wins.
        for (int i = 0; i < materialLookup.Length; i++)
        {
            if (high && sourceMaterial == materialLookup[i].lowQualityMaterial)
            {
                return materialLookup[i].highQualityMaterial;
            }
            if (!high && sourceMaterial == materialLookup[i].highQualityMaterial)
            {
                return materialLookup[i].lowQualityMaterial;
            }
        }

        return sourceMaterial;
    }
    
    [System.Serializable]
    public class VoxelandMaterialLookup
    {
        public Material highQualityMaterial;
        public Material lowQualityMaterial;
    }
}
