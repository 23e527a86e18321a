/*
 * Named notification type whose ToString returns its name. It provides a DeviceWarning instance
 * and a nested PlayerID that wraps a string id.
 */
using System.Runtime.CompilerServices;

public class UINotifications
{
	public static readonly UINotifications DeviceWarning = new UINotifications("DeviceWarning");

	public string name;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public UINotifications(string name)
	{
		this.name = name;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return name;
	}

	public struct PlayerID
	{
		public string id;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerID(string id)
		{
			this.id = id;
		}
	}
}
