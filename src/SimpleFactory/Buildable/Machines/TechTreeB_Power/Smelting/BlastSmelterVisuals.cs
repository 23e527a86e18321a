using UnityEngine;

public class BlastSmelterVisuals : MachineVisuals<BlastSmelterInstance, BlastSmelterDefinition>
{
    public int cachedArgsHash;
    public int cachedArgSpeed;

    public override void HandleCleanup()
    {
        //Force the argID to update to the orebelt's speed since the cache last uploaded it's speed
        cachedArgsHash = cachedArgSpeed + 1;
    }
}
