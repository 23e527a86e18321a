/// <summary>
/// Collider shapes: box, sphere or capsule.
/// </summary>
public enum MpColliderType
{
    Box,
    Sphere,
    Capsule
}
