/*
 * Mirror network message carrying a terminal unlock entry or a page end marker, with flags and a
 * refresh id.
 */
using Mirror;

public struct TechTreeTerminalMessage : NetworkMessage
{
	public enum MessageType : byte
	{
		AddTerminalInfo,
		EndResearchPage
	}

	public MessageType type;
	public bool isNew;
	public bool isRefresh;
	public byte validId;
	public TerminalUnlockInfo info;
}
