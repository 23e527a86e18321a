/// <summary>
/// Serializable struct holding a single geometry value.
/// </summary>
[System.Serializable]
public struct OutProtections
{
    public float geometry;
}
