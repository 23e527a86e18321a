/*
 * Extension helpers for Unity vectors: rounding to integers, conversions, copies through out
 * parameters, component-wise add, subtract, scale and guarded divide, summing, an x/z axis mask
 * and a rotation axis test.
 */
using System;
using UnityEngine;

namespace Pumpkin.Extensions
{
  public static class VectorExtensions
  {
    public static Vector3Int RoundToInt(this Vector3 v)
    {
      // Rounds each axis to nearest; Unity rounds exact halves to the even integer, so 2.5 gives
      // 2.
      return Vector3Int.RoundToInt(v);
    }

    public static Vector3Int RoundToInt(this Vector3Int v)
    {
      return v;
    }

    public static int RoundToInt(this in float f)
    {
      return Mathf.RoundToInt(f);
    }

    public static Vector3 ToVector3(this in Vector3Int v)
    {
      return v;
    }

    public static Vector3 ToV3(this Vector3 v)
    {
      return v;
    }

    public static Vector3Int ToVector3Int(this Vector3 v)
    {
      return Vector3Int.RoundToInt(v);
    }

    public static Vector3Int ApplyFunc(this Vector3 v, Func<float, int> func)
    {
      return new Vector3Int(func(v.x), func(v.y), func(v.z));
    }

    public static void CopyTo(this Vector3 v, out Vector3 target)
    {
      target = v;
    }

    public static void CopyTo(this in Vector3 v, out Vector3Int target)
    {
      target = Vector3Int.RoundToInt(v);
    }

    public static void CopyTo(this Vector3Int v, out Vector3Int target)
    {
      target = v;
    }

    public static Vector3 Add(this Vector3 v, Vector3 other)
    {
      return v + other;
    }

    public static Vector3 Sub(this Vector3 v, Vector3 other)
    {
      return v - other;
    }

    public static Vector3 AddTo(this Vector3 v, Vector3 other)
    {
      return v + other;
    }

    public static Vector3Int AddTo(this Vector3Int v, Vector3 other)
    {
      // Adds in float space, then rounds the sum, so (1,1,1) plus (0.6,0,0) gives (2,1,1).
      return Vector3Int.RoundToInt(v + other);
    }

    public static Vector3 MulDiv(this Vector3 v, Vector3 mul)
    {
      return Vector3.Scale(v, mul);
    }

    public static Vector3 MulDiv(this Vector3 v, Vector3 mul, Vector3 div)
    {
      // An axis with a zero divisor yields 0 instead of infinity: v (2,2,2), mul (3,3,3), div
      // (4,0,2) gives (1.5, 0, 3).
      return new Vector3(
        div.x != 0 ? v.x * mul.x / div.x : 0,
        div.y != 0 ? v.y * mul.y / div.y : 0,
        div.z != 0 ? v.z * mul.z / div.z : 0);
    }

    public static float Sum(this Vector3 v)
    {
      return v.x + v.y + v.z;
    }

    public static void Set(this ref Vector3 v, bool useX, bool useZ)
    {
      // Overwrites v with a 0 or 1 mask on x and z; y is always 0.
      v = new Vector3(useX ? 1 : 0, 0, useZ ? 1 : 0);
    }

    public static bool RotAxisIsX(this Quaternion q)
    {
      // True when the rotated forward's x magnitude exceeds 0.5; a pure yaw of 90 or 270 degrees
      // passes, 0 or 180 does not.
      return Mathf.Abs((q * Vector3.forward).x) > 0.5f;
    }
  }
}
