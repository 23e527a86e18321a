/*
 * Bit flags shared by machines; the only defined bit is UnderPreview.
 */
using System;

[Flags]
public enum MachineCommonFlags
{
	UnderPreview = 1
}
