/// <summary>
/// Exposes the ResourceProcessorState that a provider holds.
/// </summary>
public interface IResourceProvider
{
    ResourceProcessorState resourceProcessorState { get; }
}
