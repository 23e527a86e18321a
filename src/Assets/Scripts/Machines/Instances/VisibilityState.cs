/*
 * Byte-sized flag set of visibility states; the combined value joins Untransitional with Normal.
 */
using System;

[Flags]
public enum VisibilityState : byte
{
    None = 0,
    Normal = 1,
    Transitional = 2,
    Destructible = 4,
    Untransitional = 8,
    UntransitionalNormal = Untransitional | Normal,
    AllEventMask = Transitional
}
