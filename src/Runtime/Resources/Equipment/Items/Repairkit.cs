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
        InventorySlot curSlot = ClientGame.main.game.inv.playerInv.toolbarInv.multiTool.selectSlot;

        if(curSlot.count <= 0) {
            ClientGame.main.game.inv.playerInv.toolbarInv.multiTool.SetSelectResource(null, 0, 100f, true);
        }
    }
    #endregion
}
