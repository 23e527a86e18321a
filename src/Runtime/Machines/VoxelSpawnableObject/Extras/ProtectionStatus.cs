/*
 * Combinable protection flags, one bit each. None means no protection.
 */
using System;

[FlagsAttribute]
public enum ProtectionStatus
{
    None             = 0,
    Protected        = (1 << 0),
    RestrictedInventory   = (1 << 1),
    FixedRecipeSettings   = (1 << 2),
    NoMassCollect   = (1 << 3),
}
