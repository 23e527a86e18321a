/// <summary>
/// The result of an extraction; the Success subtype carries a result index.
/// </summary>
public abstract class ExtractResult
{
    public struct SuccessData
    {
        public int resultIndex;
    }

    public class Success : ExtractResult
    {
        public SuccessData success;
    }
}
