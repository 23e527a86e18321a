using Mirror;

/// <summary>
/// Mirror message carrying an item state update, with a flag that marks removals.
/// </summary>
public struct NetworkItemStateUpdateMessage : NetworkMessage
{
	public ItemStateUpdateInfo info;
	public bool isRemoval;

	public NetworkItemStateUpdateMessage(ItemStateUpdateInfo info, bool isRemoval)
	{
		this.info = info;
		this.isRemoval = isRemoval;
	}
}
