/// <summary>
/// Plain holder of one asset id.
/// </summary>
public class OreSeekable
{
    public int assetId;
}
