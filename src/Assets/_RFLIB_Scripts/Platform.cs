/*
 * Platform identity as a Flags enum with one bit per member, so values combine with | and are
 * tested with HasFlag.
 */
using System;

public class Platform
{
    [Flags]
    public enum PlatformEnum
    {
        Steam = 1,
        Windows = 2,
        WindowsGDKConsumer = 4,
        WindowsGDKRetail = 8,
        Linux = 16,
        Mac = 32,
        XboxOne = 64,
        XBSX = 128,
        PS4 = 256,
        PS5 = 512,
        NintendoSwitch = 1024,
    }

    public PlatformEnum ID;
}
