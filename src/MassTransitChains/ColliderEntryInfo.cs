/*
 * Pairs a collider shape with a local matrix that gives the shape's placement.
 */
using UnityEngine;

public struct ColliderEntryInfo {
    public ColliderShape shape;
    public Matrix4x4 localMatrix;
}
