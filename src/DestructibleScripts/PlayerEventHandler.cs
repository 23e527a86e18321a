/*
 * Static shared delegate that code can assign and invoke for material awards.
 */
using System;

public static class PlayerEventHandler
{
    public static Action AwardedMaterial;
}
