/*
 * Event log entry holding a notification type and text, with a factory method and a method to
 * remove itself from the pending list.
 */
using System.Runtime.CompilerServices;

public class UIEventLogEntry
{
	public UINotifications type;
	public string text;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static UIEventLogEntry GetNotificationUIEventLogEntry(UINotifications type, string text)
	{
		return new UIEventLogEntry { type = type, text = text };
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RemoveFromPendingQueue()
	{
		// List.Remove drops only the first match by reference, so an entry added twice needs two
		// removals.
		PendingUIEventLog.entries.Remove(this);
	}
}
