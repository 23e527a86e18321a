using System;

/// <summary>
/// Serializable result of a network action: the player id, the tick and whether it succeeded.
/// </summary>
[Serializable]
public struct NetworkActionResponseInfo
{
	public string playerId;
	public int tick;
	public bool success;

	public NetworkActionResponseInfo(string playerId, int tick, bool success)
	{
		this.playerId = playerId;
		this.tick = tick;
		this.success = success;
	}
}
