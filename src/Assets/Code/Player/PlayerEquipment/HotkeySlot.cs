/// <summary>
/// Clicking toggles whether the slot item's equipment is on the toolbar; if no equipment is found,
/// nothing changes.
/// </summary>
public class HotkeySlot {
    public ResourceInfo item;

    public void OnClick() {
        var equipment = Player.instance.equipment.GetEquipment(item);
        if (equipment != null) {
            equipment.equippedToToolbar = !equipment.equippedToToolbar;
        }
    }
}
