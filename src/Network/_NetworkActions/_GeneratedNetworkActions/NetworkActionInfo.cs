/*
 * Payload of an action as clients see it: tick, ids, sender name and type, plus the
 * ProcessOnClient step each kind implements.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;

[System.Serializable]
public abstract class NetworkActionInfo
{
	public int tick;
	public string actionID;
	public string senderDisplayNameRichText;
	public NetworkAction.NetworkActionType actionType;
	public uint enableActionBits;
	public byte[] messagePackData;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SerializeForClient(long tickReceived)
	{
	}

	public abstract void ProcessOnClient();
}
