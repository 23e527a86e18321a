/*
 * A PlayerTriggerZone whose processLocally is always true and which is marked by isLocalZone.
 */
using System.Runtime.CompilerServices;

public class LocalPlayerTriggerZone : PlayerTriggerZone
{
    public readonly bool isLocalZone = true;

    public override bool processLocally => true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public LocalPlayerTriggerZone()
    {
        
    }
}
