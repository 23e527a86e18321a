/// <summary>
/// IndustryMachine that links to a ResourceProcessor.
/// </summary>
public class ResourceMachine : IndustryMachine
{
	public ResourceProcessor resourceProcessor;
}
