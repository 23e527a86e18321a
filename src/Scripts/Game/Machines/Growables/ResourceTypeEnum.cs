/// <summary>
/// Integer ids for item types, with -1 marking an invalid type and 0 marking empty.
/// </summary>
public static class ResourceTypeEnum
{
	public const int INVALID_ItemType = -1;
	public const int Empty = 0;
	public const int Seed = 1;
	public const int SinkingMaterial = 2;
}
