public enum MetadataSource
{
	FileSystem
}
