/*
 * Byte-backed flags for which machine parts are on. All combines the four bits and equals 15.
 */
using System;

[FlagsAttribute]
public enum MachineIsOnState : byte
{
    None        = 0,
    Material    = (1 << 0),
    Audio       = (1 << 1),
    Anims       = (1 << 2),
    FX          = (1 << 3),
    All         = Material | Audio | Anims | FX,
}
