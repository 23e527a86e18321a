public class ULongData
{
    public ulong value;

    public static readonly RenderingCondition ZeroRenderingCondition = new RenderingCondition();

    public class RenderingCondition : ULongData
    {
    }
}
