/// <summary>
/// Surface kinds: None, Terrain or Structure.
/// </summary>
public enum SurfaceType {
    None,
    Terrain,
    Structure
}
