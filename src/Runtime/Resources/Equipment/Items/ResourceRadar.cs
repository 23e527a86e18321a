using UnityEngine;

public class ResourceRadar : Equipment
{
    #region EQUIPMENT_OVERRIDES
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        
    }
    #endregion
}
