/*
 * Returns a copy of a Vector2 with y replaced and leaves the original unchanged.
 */
using UnityEngine;

public static class Vector2Extensions
{
    public static Vector2 SetY(this Vector2 vector, float y)
    {
        vector.y = y;
        return vector;
    }
}
