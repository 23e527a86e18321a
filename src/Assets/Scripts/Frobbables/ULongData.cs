/// <summary>
/// Declares ULongData with a nested RenderingCondition subtype and a shared static
/// RenderingCondition instance.
/// </summary>
public class ULongData
{
    public static readonly RenderingCondition ZeroRenderingCondition = new RenderingCondition();

    public class RenderingCondition : ULongData
    {
    }
}
