/*
 * Repair tool whose swing and use actions only log an error. ConsumeOne reads the player's repair
 * kit count; when none are left and the toolbar shortcut isn't already hidden, it asks the toolbar
 * to put the item away.
 */
using UnityEngine;
using UnityEngine.UI;

public class RepairKit : Equipment
{
    public string customName;

    [SerializeField] public float range = 0;
    [SerializeField] public ParticleSystem healVFXPrefab;

    #region EQUIPEMENT_OVERRIDES
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnSwing()
    {
        Debug.LogError("Repair kit has been temporarily disabled, because float isn't supported yet, let us know if you are using it");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnUse()
    {
        Debug.LogError("Repair kit has been temporarily disabled, because float isn't supported yet, let us know if you are using it");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ConsumeOne() {
        int curSlot = Player.instance.equipment.numRepairKits;

        // TogglePutAway flips state, so the hidingShortcut check keeps it from bringing the
        // toolbar back out when it is already put away.
        if(curSlot <= 0 && !Player.instance.toolbar.hidingShortcut) {
            Player.instance.toolbar.TogglePutAway();
        }
    }
    #endregion
}
