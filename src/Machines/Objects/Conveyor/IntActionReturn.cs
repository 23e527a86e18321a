/// <summary>
/// Two-valued result: Normal or Break.
/// </summary>
public enum IntActionReturn
{
  Normal,
  Break
}
