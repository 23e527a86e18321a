/*
 * Host-side crafting request that can first clear the player's crafting queue and then recursively
 * craft amount units of the resource resID.
 */
using Mirror;
using System.Runtime.CompilerServices;
using System;

[Serializable]
public class CraftAction : NetworkAction
{
    public bool clear;

    public int resID;

    public int amount;

    public CraftInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        // Clearing runs first, so a request with clear set and amount 0 acts as a pure clear and
        // returns true.
        if (this.clear)
        {
            Player.instance.crafting.craftingQueue.ClearQueue();
        }
        if (this.amount <= 0)
        {
            return this.clear;
        }
        // An unknown resID yields null and the action fails, but any clear requested has already
        // happened.
        ResourceInfo resInfo = SaveState.GetResInfoFromId(this.resID);
        return resInfo != null && Player.instance.crafting.RecursiveCraft(resInfo, this.amount);
    }
}
