/// <summary>
/// Divides value by step, returning value unchanged when step is zero; for example, Linear(6, 2) is
/// 3.
/// </summary>
public static class FloatSizeFunction
{
    public static float Linear(float value, float step = 1f)
    {
        return step == 0f ? value : value / step;
    }
}
