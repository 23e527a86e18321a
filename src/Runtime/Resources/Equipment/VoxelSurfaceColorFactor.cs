/// <summary>
/// Three floats: a color intensity, its effective value, and an effective height factor.
/// </summary>
public struct VoxelSurfaceColorFactor
{
    public float colorIntensity;
    public float effectiveColorIntensity;
    public float effectiveHeightFactor;
}
