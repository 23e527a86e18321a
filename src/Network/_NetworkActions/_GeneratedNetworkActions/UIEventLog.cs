using System.Runtime.CompilerServices;

/// <summary>
/// Removes an entry from the shared pending event log list.
/// </summary>
public static class UIEventLog
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void RemoveEventLogEntry(UIEventLogEntry entry)
	{
		PendingUIEventLog.entries.Remove(entry);
	}
}
