using System;

/// <summary>
/// Serializable answer to a sort action: the action type, the action id that clients match against
/// pending actions, the sender's rich-text name, the tick and success.
/// </summary>
[Serializable]
public struct SortInventoryResponseInfo
{
	public NetworkAction.NetworkActionType actionType;
	public string actionID;
	public string senderDisplayNameRichText;
	public int tick;
	public bool success;

	public SortInventoryResponseInfo(NetworkAction.NetworkActionType actionType, string actionID, string senderDisplayNameRichText, int tick, bool success)
	{
		this.actionType = actionType;
		this.actionID = actionID;
		this.senderDisplayNameRichText = senderDisplayNameRichText;
		this.tick = tick;
		this.success = success;
	}
}
