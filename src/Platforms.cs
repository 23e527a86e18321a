public enum Platforms
{
	Steam
}
