using System;

public class UINotifications
{
	[Serializable]
	public struct PlayerID
	{
		public string id;

		public PlayerID(string id)
		{
			this.id = id;
		}
	}
}
