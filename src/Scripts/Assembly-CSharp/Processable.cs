/// <summary>
/// Wraps one ResourceInfo for processing.
/// </summary>
public class Processable
{
	public ResourceInfo resourceInfo;
}
