/*
 * A serializable upgrade entry: a tiered upgrade resource plus a float count of tiers to increase.
 */
using System;

[Serializable]
public class UpgradeData
{
    public UpgradeData.TieredUpgrade tieredUpgrade;
    public float tiersToIncrease;

    [Serializable]
    public struct TieredUpgrade
    {
        public ResourceInfo upgrade;
    }
}
