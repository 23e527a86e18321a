/*
 * Abstract base for resources the player can equip. It exposes serialized flags through read-only
 * properties and forces equippable to true, which makes IsPlayerCraftable true. Subclasses must
 * supply the press, hold, equip, unequip and per-frame hooks, while select, deselect and special
 * input default to doing nothing. durationLeft is the only property with a setter.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class EquippableResourceInfo : ResourceInfo
{
    [Header("Equippable Vars")]
    [SerializeField] public bool _consumable;
    [SerializeField] public bool _placeable;
    [SerializeField] public bool _useLastHit;
    [SerializeField] public bool _powered;
    [SerializeField] public bool _usable;
    [SerializeField] public bool _hasVariations;
    [SerializeField] public bool _hasDuration;
    [SerializeField] public float _duration;
    /// <summary>
    /// Runtime countdown for items that have a duration. It is the one value here written through a
    /// property setter.
    /// </summary>
    public float _durationLeft;

    public override bool equippable
    {
        get
        {
            return true;
        }
    }

    public bool hasVariations
    {
        get
        {
            return _hasVariations;
        }
    }

    public bool consumable
    {
        get
        {
            return _consumable;
        }
    }

    public bool placeable
    {
        get
        {
            return _placeable;
        }
    }

    public bool useLastHit
    {
        get
        {
            return _useLastHit;
        }
    }

    public bool powered
    {
        get
        {
            // An item marked usable never reports as powered, even when _powered is set.
            return _powered && !_usable;
        }
    }

    public bool usable
    {
        get
        {
            return _usable;
        }
    }

    public bool hasDuration
    {
        get
        {
            return _hasDuration;
        }
    }

    public float duration
    {
        get
        {
            return _duration;
        }
    }

    public float durationLeft
    {
        get
        {
            return _durationLeft;
        }
        set
        {
            _durationLeft = value;
        }
    }
    
    public virtual bool isPassiveEquipment
    {
        get
        {
            return false;
        }
    }

    public virtual void OnSelect()
    {
    }

    public virtual void OnDeselect()
    {
    }

    /// <summary>
    /// Returns false unless a subclass overrides it.
    /// </summary>
    public virtual bool ProcessSpecialInput()
    {
        return false;
    }
    
    public abstract void OnPress();
    public abstract void OnHold();
    public abstract void OnEquip();
    public abstract void OnUnequip();
    public abstract void OnUpdate(bool isSelected);

    public Player owner;
    [System.NonSerialized] public EquippableItem equippableItem;

    [System.NonSerialized] public bool equipped;
    [System.NonSerialized] public GameObject previewInstance;

    /// <summary>
    /// Maps each tool's asset name to its total count in the player's equipment. Returns an empty
    /// map when the player, equipment or lookup is missing. Tools that share an asset name
    /// overwrite each other.
    /// </summary>
    public static Dictionary<string, object> GetGAToolProgressDict()
    {
        Dictionary<string, object> progress = new Dictionary<string, object>();
        if (Player.instance == null || Player.instance.equipment == null || Player.instance.equipment.equipmentLookup == null)
        {
            return progress;
        }
        foreach (ResourceInfo tool in Player.instance.equipment.equipmentLookup.Keys)
        {
            progress[tool.name] = Player.instance.equipment.TotalResourceCount(tool);
        }
        return progress;
    }
}
