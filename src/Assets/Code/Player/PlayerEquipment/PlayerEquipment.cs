/*
 * Tracks the player's equipment by ResourceInfo and handles its input. RegisterEquipment adds each
 * new item type to the lookup and gives it a new hotkey slot, then binds the Rewired player and
 * sets initializedMultiInput. LateUpdate does nothing until that first registration. After it,
 * LateUpdate polls one HotkeyN button per slot and passes swap, press and hold input to every
 * active piece of equipment.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using Steamworks;
using Eldazo.Core;
using UnityEngine.Serialization;

public partial class PlayerEquipment : MonoBehaviour {
    [Space(10), SerializeField]
    ResourceInfo _repairKitInfo;

    public Dictionary<ResourceInfo, Equipment> equipmentLookup;

    [Space(10), SerializeField]
    public Jetpack _jetpack;

    public Jetpack jetpack => _jetpack;

    [SerializeField]
    GameObject _scanVFXPrefab;

    public GameObject scanVFXPrefab => _scanVFXPrefab;

    [Space(10), SerializeField]
    public Pickaxe _pickaxe;

    public Pickaxe pickaxe => _pickaxe;

    [Space(10), SerializeField]
    public Stilts _stilts;

    public Stilts hoverPack => _stilts;

    [Space(10), SerializeField]
    public PersonalVehicle _vehicle;

    public PersonalVehicle vehicle => _vehicle;

    [Space(10), SerializeField, FormerlySerializedAs("_skyHook")]
    public RailRunner _railRunner;

    public RailRunner railRunner => _railRunner;

    [Header("Misc Vars"), SerializeField]
    float _rechargeRate;

    public float rechargeRate => _rechargeRate;

    [SerializeField]
    public ResourceInfo batteryInfo;

    /// <summary>
    /// True once the inventory holds at least one battery; a null batteryInfo counts as zero.
    /// </summary>
    public bool hasPowerSource => TotalResourceCount(batteryInfo) > 0;

    [SerializeField]
    public RepairKit _repairKit;

    public RepairKit repairKit => _repairKit;

    public int numRepairKits => TotalResourceCount(_repairKitInfo);

    public EquippableResourceInfo hotkeyItem
    {
        get
        {
            // Returns the first hotkey only when it is bound as an item and casts to
            // EquippableResourceInfo; every other case gives null.
            if (state == null)
            {
                return null;
            }

            if (state.hotkey0Type == BindableItemType.Item
                && state.hotkey0 != null)
            {
                return state.hotkey0 as EquippableResourceInfo;
            }
            
            return null;
        }
    }

    /// <summary>
    /// A repeated info replaces the lookup entry without adding another slot. Slots therefore
    /// follow first-registration order: the first type gets Hotkey1, the second Hotkey2, and so on.
    /// </summary>
    public void RegisterEquipment(Equipment e) {
        if (equipmentLookup == null) {
            equipmentLookup = new Dictionary<ResourceInfo, Equipment>();
        }

        if (!equipmentLookup.ContainsKey(e.info)) {
            System.Array.Resize(ref hotkeySlots, hotkeySlots.Length + 1);
            hotkeySlots[hotkeySlots.Length - 1] = new HotkeySlot { item = e.info };
        }
        equipmentLookup[e.info] = e;
        state.playerInput = InputHandler.instance.input;
        initializedMultiInput = true;
    }

    public void LateUpdate() {
        if (!initializedMultiInput)
            return;

        if (state != null
            && state.playerInput != null) {
            for (int i = 0; i < hotkeySlots.Length; i++) {
                // Slot index i maps to the button named Hotkey{i + 1}, so slot 0 answers to
                // Hotkey1.
                if (state.playerInput.GetButtonDown($"Hotkey{i + 1}"))
                    hotkeySlots[i].OnClick();
            }
        }
        ProcessInput();
    }

    public void ProcessInput() {
        InputHandler input = InputHandler.instance;
        foreach (Equipment e in equipmentLookup.Values) {
            if (!e.isActive)
                continue;

            if (input.SwapVariation)
                e.info.ProcessSpecialInput();
            // A press takes priority over a long press in the same frame, while SwapVariation is
            // handled independently of both.
            if (input.UsePressed)
                e.info.OnPress();
            else if (input.UseLongPressed)
                e.info.OnHold();
        }
    }

    public Equipment GetEquipment(ResourceInfo info) {
        var e = equipmentLookup.TryGetOrDefault(info, null);
        return e;
    }

    public T GetEquipment<T>(ResourceInfo info) where T : Equipment {
        var e = GetEquipment(info);
        // The as cast returns null when the registered equipment is not of type T.
        return e as T;
    }

    public List<T> GetAllEquipment<T>() where T : Equipment {
        var list = new List<T>();
        foreach (var equipment in equipmentLookup.Values) {
            if (equipment is T t) {
                list.Add(t);
            }
        }

        return list;
    }

    public void RefreshInventory() {
        pickaxe.UpdateMineTarget();
    }

    public class HotkeyState {
        public BindableItemType hotkey0Type;
        public ResourceInfo hotkey0;
        public Rewired.Player playerInput;
    }

    public HotkeyState state = new HotkeyState();
    public bool initializedMultiInput;
    public HotkeySlot[] hotkeySlots = new HotkeySlot[0];

    public int TotalResourceCount(ResourceInfo info) {
        // A null info gives 0 without querying the inventory.
        return info == null ? 0 : Player.instance.inventory.GetResourceCount(info);
    }
}
