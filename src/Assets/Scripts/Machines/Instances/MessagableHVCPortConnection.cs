/*
 * Serializable wrapper around an HVCPortConnection that records whether a connection was supplied
 * when it was constructed.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class MessagableHVCPortConnection
{
    public bool originSet;
    public HVCPortConnection connection;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MessagableHVCPortConnection()
    {
        // The parameterless form leaves connection at its default value and marks the origin as
        // unset.
        originSet = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MessagableHVCPortConnection(HVCPortConnection connection)
    {
        this.connection = connection;
        originSet = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public HVCPortConnection AsHvcPortConnection()
    {
        // Returns the stored connection whether or not originSet is true.
        return connection;
    }
}
