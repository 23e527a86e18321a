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
        bool flag = Databank.Instance.CollectEntry(entry.sourceChunkID);
        if (flag)
        {
            if ((entry.nuggetsRewarded > 0 || entry.moneyRewarded > 0) && !HubDataManager.Instance.DidHaveDatabankEntry(entry.sourceChunkID))
            {
                HoldingInventory.Instance.AddItemIgnoreBlackList(1, entry.nuggetsRewarded);
                int moneyValue = entry.moneyRewarded + DataConfig.GetMoneyValue(1, entry.nuggetsRewarded);
                AudioEngine.instance.PlayOneShotSound("event:/ui_sounds/databank_credits_reward", Vector3.zero);
                UINotificationManager.Instance.SendReward(DataConfig.GetResourceIcon(1), StringMods.FormatStringNumber(StringMods.recycle, moneyValue, 12));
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
