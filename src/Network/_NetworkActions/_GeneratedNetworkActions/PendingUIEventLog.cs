/*
 * Global list of pending event log entries; Add appends an entry and returns the same entry so
 * calls can be chained.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class PendingUIEventLog
{
	public static List<UIEventLogEntry> entries = new List<UIEventLogEntry>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static UIEventLogEntry Add(UIEventLogEntry entry)
	{
		entries.Add(entry);
		return entry;
	}
}
