/*
 * Unlocks a databank entry by ID on non-host peers and pays the entry's rewards the first time it
 * is discovered.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class UnlockDatabankEntryInfo : NetworkActionInfo
{
    public int databankEntryID;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (!NetworkConnector.isHost)
        {
            this.UnlockDatabankEntry(SaveState.GetDatabankEntryFromId(this.databankEntryID));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UnlockDatabankEntry(DatabankEntryData entry)
    {
        // The result of Add decides everything: when it reports false, nothing is granted and
        // false is returned.
        bool flag = GameState.instance.discoveredDatabankEntries.Add(entry);
        if (flag)
        {
            // A reward needs a nonzero nugget or money amount and an ID not already listed in the
            // save state; a missing save state or list counts as not listed. Example: 3 nuggets
            // and 50 money add 3 of resource 1, and the toast shows 50 plus the money value of
            // those 3 nuggets.
            if ((entry.nuggetsRewarded > 0 || entry.moneyRewarded > 0) && !(GameState.instance.saveState?.discoveredDatabankEntries?.Contains(entry.uniqueId) ?? false))
            {
                Player.instance.inventory.resInv.AddItemIgnoreBlackList(1, entry.nuggetsRewarded);
                int moneyValue = entry.moneyRewarded + DataConfig.GetMoneyValue(1, entry.nuggetsRewarded);
                FMODUnity.RuntimeManager.PlayOneShot(new FMODUnity.EventReference { Path = "event:/ui_sounds/databank_credits_reward" }, Vector3.zero);
                ToastMessageWindow.instance.Popup(SaveState.GetResInfoFromId(1).displayName, StringMods.FormatStringNumber(StringMods.recycle, moneyValue, 12));
            }
            return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return "UnlockDatabank {databankEntryID: " + this.databankEntryID + "}";
    }
}
