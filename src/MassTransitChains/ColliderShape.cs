/// <summary>
/// Lists the collider shapes; CYLINDER is the only member.
/// </summary>
public enum ColliderShape {
    CYLINDER
}
