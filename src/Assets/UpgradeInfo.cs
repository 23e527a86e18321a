/*
 * UpgradeState holds one tunable game value: a base, a current value and the set of upgrade assets
 * applied to it. For int states the current value is the base plus the value of each active
 * upgrade, and removing one rebuilds that sum from the base. UpgradeInfo is the asset side: Enable
 * and Disable route the asset by upgradeType to the matching GameState value. Where player stats
 * depend on that value, they also re-run GameState.ProcessPlayerUpgrades. Float states only track
 * membership here; in this code floatVal is set by Init alone.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[Serializable]
public struct UpgradeState
{
    public int intVal;
    public int baseIntVal;

    public float baseFloatVal;
    public float floatVal;

    public bool isIntUpgrade;

    public bool isDecrementing;  // Flag for time scaling - makes use of "incrementing" count of Upgrades being lower
    /// <summary>
    /// Set of applied upgrades. Either Init creates it, so a state must be initialised before
    /// AddUpgrade or RemoveUpgrade is called.
    /// </summary>
    public HashSet<UpgradeInfo> activeUpgrades;

    /// <summary>
    /// Int mode: base and current both start at val, and any earlier upgrade set is replaced by an
    /// empty one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init(int val, bool shouldDecrement = false)
    {
        baseIntVal = val;
        intVal = val;
        isIntUpgrade = true;
        activeUpgrades = new HashSet<UpgradeInfo>();
        isDecrementing = shouldDecrement;
    }

    /// <summary>
    /// Float mode leaves isDecrementing at whatever it held before.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init(float val)
    {
        baseFloatVal = val;
        floatVal = val;
        isIntUpgrade = false;
        activeUpgrades = new HashSet<UpgradeInfo>();
    }

    /// <summary>
    /// Rebuilds from scratch: with base 10 and upgrades of +5 and +3, removing the +5 resets intVal
    /// to 10 and re-adds 3, giving 13. Removing an upgrade that is not in the set still triggers
    /// the rebuild.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveUpgrade(UpgradeInfo removedUpgrade)
    {
        activeUpgrades.Remove(removedUpgrade);

        if (isIntUpgrade)
        {
            intVal = baseIntVal;
            foreach (var upgrade in activeUpgrades)
            {
                AddUpgradeInternal(upgrade.value);
            }
        }
    }

    /// <summary>
    /// Adds the upgrade's value onto intVal step by step; RemoveUpgrade is the only path that
    /// recomputes from the base.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddUpgrade(UpgradeInfo newUpgrade)
    {
        activeUpgrades.Add(newUpgrade);

        if (isIntUpgrade)
        {
            AddUpgradeInternal(newUpgrade.value);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddUpgradeInternal(int value)
    {
        intVal += value;
    }

    /// <summary>
    /// Raises intVal to newVal only when newVal beats the base, and never lowers it. With base 10
    /// and intVal 12, newVal 15 gives 15, newVal 11 leaves 12, and newVal 8 is ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetToMaxVal(int newVal)
    {
        if(newVal > baseIntVal)
            intVal = Mathf.Max(intVal, newVal);
    }

    /// <summary>
    /// Takes a percentage and stores its complement: 30 becomes SetToMaxVal(70).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetToMaxPct(int newVal)
    {
        SetToMaxVal(100 - newVal);
    }
}

[CreateAssetMenu(fileName = "UpgradeInfo_", menuName = "Resources/Upgrade Info")]
public class UpgradeInfo : UniqueIdScriptableObject
{
    public string displayName;
    public string description;
    
    public Sprite rawSprite;

    public UpgradeType upgradeType;
    public Unlock unlock;

    public int value;
    public int value2;

    public ResourceInfo upgradeResource;
    public int level;
    public int cost;

    /// <summary>
    /// Routes this asset to the GameState value its upgradeType names; types without a case do
    /// nothing. Max stamina, health, power, manual mining and global stack size also call
    /// ProcessPlayerUpgrades, so derived player stats pick up the change.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Enable()
    {
        switch (upgradeType)
        {
            case UpgradeType.SurvivabilityFalling:
                {
                    GameState.playerFallDistanceLimit.AddUpgrade(this);
                } break;

            case UpgradeType.WorldGeneration:
                {
                    GameState.depositAmount.AddUpgrade(this);
                } break;

            case UpgradeType.WorldGeneration_Mining:
                {
                    GameState.miningDensity.AddUpgrade(this);
                } break;

            case UpgradeType.Survivability_MaxStamina:
                {
                    GameState.playerMaxStamina.AddUpgrade(this);
                    GameState.ProcessPlayerUpgrades();
                }
                break;

            case UpgradeType.Survivability_StaminaRegen:
                {
                    GameState.staminaRegenRate.AddUpgrade(this);
                }
                break;

            case UpgradeType.Survivability_MaxHealth:
                {
                    GameState.playerMaxHealth.AddUpgrade(this);
                    GameState.ProcessPlayerUpgrades();
                }
                break;

            case UpgradeType.Survivability_HealthRegen:
                {
                    GameState.healthRegenRate.AddUpgrade(this);
                }
                break;

            case UpgradeType.Survivability_MaxPower:
                {
                    GameState.playerMaxPower.AddUpgrade(this);
                    GameState.ProcessPlayerUpgrades();
                }
                break;

            case UpgradeType.Management_ManualMine:
                {
                    // Kept as a running maximum instead of an UpgradeState, so a lower-valued
                    // upgrade leaves it unchanged.
                    GameState.manualMineAmount = Mathf.Max(GameState.manualMineAmount, value);
                    GameState.ProcessPlayerUpgrades();
                } break;

            case UpgradeType.Blueprints_MaxValue:
                {
                    GameState.blueprintCap.AddUpgrade(this);
                }
                break;

            case UpgradeType.Inventory_MaxStackSize:
                {
                    GameState.globalMaxItemStackSize.AddUpgrade(this);
                    GameState.ProcessPlayerUpgrades();
                }
                break;

            case UpgradeType.Inventory_StackSizeItem:
                {
                    // value selects the per-item modification entry. If that entry is an int
                    // state, AddUpgrade also adds the same value to it.
                    GameState.itemStackSizeModifications[value].AddUpgrade(this);
                }
                break;

            case UpgradeType.Inventory_RespawnItem:
                {
                    // Here value is stored as an item id in the preferred respawn list rather than
                    // added to a state.
                    GameState.preferedRespawnItems.Add(value);
                } break;

            case UpgradeType.Quickbar_MaxSlots:
                {
                    GameState.maxQuickbarSlots.AddUpgrade(this);
                } break;

            case UpgradeType.Resource_TimeScale:
                {
                    // value picks which resource's time-scale state receives this upgrade.
                    ResourceInfo.GetTimeScaleForResource(value).AddUpgrade(this);                    
                } break;

            case UpgradeType.Player_ItemBeltSpeed:
                {
                    GameState.playerItemSpeedMultiplier.AddUpgrade(this);
                } break;

            default:
                break;
        }
    }

    /// <summary>
    /// Mirror of Enable: each case takes this asset out of the same state Enable put it in, so the
    /// two switches must cover matching types.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Disable()
    {
        switch (upgradeType)
        {
            case UpgradeType.SurvivabilityFalling:
                {
                    GameState.playerFallDistanceLimit.RemoveUpgrade(this);
                }
                break;

            case UpgradeType.WorldGeneration:
                {
                    GameState.depositAmount.RemoveUpgrade(this);
                } break;

            case UpgradeType.WorldGeneration_Mining:
                {
                    GameState.miningDensity.RemoveUpgrade(this);
                } break;

            case UpgradeType.Survivability_MaxStamina:
                {
                    GameState.playerMaxStamina.RemoveUpgrade(this);
                    GameState.ProcessPlayerUpgrades();
                } break;

            case UpgradeType.Survivability_StaminaRegen:
                {
                    GameState.staminaRegenRate.RemoveUpgrade(this);
                } break;

            case UpgradeType.Survivability_MaxHealth:
                {
                    GameState.playerMaxHealth.RemoveUpgrade(this);
                    GameState.ProcessPlayerUpgrades();
                }
                break;

            case UpgradeType.Survivability_HealthRegen:
                {
                    GameState.healthRegenRate.RemoveUpgrade(this);
                } break;

            case UpgradeType.Survivability_MaxPower:
                {
                    GameState.playerMaxPower.RemoveUpgrade(this);
                    GameState.ProcessPlayerUpgrades();
                } break;

            case UpgradeType.Management_ManualMine:
                {
                    // We track the max here, and should track state statically if someone might disable then enable one of these
                    GameState.manualMineAmount = Mathf.Max(GameState.manualMineAmount, value);
                    GameState.ProcessPlayerUpgrades();
                } break;

            case UpgradeType.Blueprints_MaxValue:
                {
                    GameState.blueprintCap.RemoveUpgrade(this);
                } break;

            case UpgradeType.Inventory_MaxStackSize:
                {
                    GameState.globalMaxItemStackSize.RemoveUpgrade(this);
                    GameState.ProcessPlayerUpgrades();
                } break;

            case UpgradeType.Inventory_StackSizeItem:
                {
                    GameState.itemStackSizeModifications[value].RemoveUpgrade(this);
                } break;

            case UpgradeType.Inventory_RespawnItem:
                {
                    // Removes the id that Enable added.
                    GameState.preferedRespawnItems.Remove(value);
                } break;

            case UpgradeType.Quickbar_MaxSlots:
                {
                    GameState.maxQuickbarSlots.RemoveUpgrade(this);
                } break;

            case UpgradeType.Resource_TimeScale:
                {
                    ResourceInfo.GetTimeScaleForResource(value).RemoveUpgrade(this);
                } break;

            case UpgradeType.Player_ItemBeltSpeed:
                {
                    GameState.playerItemSpeedMultiplier.RemoveUpgrade(this);
                } break;

            default:
                break;
        }
    }
}
