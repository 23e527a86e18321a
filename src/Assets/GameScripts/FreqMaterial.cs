/// <summary>
/// Maps a voxel material index to a frequency. An index outside 1..count-1 gives 0. Otherwise the
/// material's unique id is matched against the frequency entries, the first match wins, and no
/// match gives 0.
/// </summary>
public class FreqMaterial
{
    public static FreqMaterial INSTANCE = new FreqMaterial();

    public int GetFrequencyAtCoord(int matAtCoord)
    {
        if (matAtCoord <= 0 || matAtCoord >= VoxelManager.instance.voxelMaterials.Count)
        {
            return 0;
        }
        int resId = VoxelManager.instance.voxelMaterials[matAtCoord].uniqueId;
        foreach (PlayerOmniseeker.SeekInfo seekInfo in GameDefines.instance.frequencyInfo)
        {
            if (seekInfo.associatedResId == resId)
            {
                return seekInfo.frequency;
            }
        }
        return 0;
    }
}
