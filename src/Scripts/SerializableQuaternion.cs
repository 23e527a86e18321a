/*
 * A plain four-float copy of a Quaternion, marked Serializable, with implicit conversions both
 * ways, so either can be passed where the other is expected.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct SerializableQuaternion
{
    public float x, y, z, w;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SerializableQuaternion(float newX, float newY, float newZ, float newW)
    {
        x = newX;
        y = newY;
        z = newZ;
        w = newW;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SerializableQuaternion(Quaternion quat)
    {
        x = quat.x;
        y = quat.y;
        z = quat.z;
        w = quat.w;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator SerializableQuaternion(Quaternion quat)
    {
        return new SerializableQuaternion(quat);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator Quaternion(SerializableQuaternion serializedQuat)
    {
        // The Quaternion constructor stores the components as given without normalizing, so a
        // value whose length isn't one stays that way after the round trip.
        return new Quaternion(serializedQuat.x, serializedQuat.y, serializedQuat.z, serializedQuat.w);
    }
}
