/*
 * Bit flags naming reasons to unlock the mouse; None means there is no reason.
 */
using System;

[Flags]
public enum MouseUnlockFlags
{
    None = 0,
    omniseeker = 1 << 0
}
