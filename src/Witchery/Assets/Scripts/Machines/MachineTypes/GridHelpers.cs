using UnityEngine;

public static class GridHelpers
{
    public static int EvaluateNumVoxelsInside(BoundsInt bounds)
    {
        return Mathf.Abs(bounds.size.x) * Mathf.Abs(bounds.size.y) * Mathf.Abs(bounds.size.z);
    }
}
