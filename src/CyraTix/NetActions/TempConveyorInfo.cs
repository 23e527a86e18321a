/*
 * Describes a set of temporary belts owned by one player, and on peers other than a pure host,
 * prices them and runs a validity check. ProcessOnClient counts the belts that share each cost and
 * turns each count into a negative inventory slot. It hands the belts and slots to a
 * DidBuildConveyor value, whose HandleValidityCheck receives the check result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class TempConveyorInfo : NetworkActionInfo
{
    public ConveyorBuilder.TempBeltData[] beltDatas;

    public bool canBuildHere;

    /// <summary>
    /// On the host this is compared with the sending player's NetworkID; on clients it must resolve
    /// to a known player.
    /// </summary>
    public string ownerID;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        // Runs on non-hosts and on a host that is also flagged as a client, and only when the
        // owner is a known player.
        if ((!NetworkConnector.IsHost || NetworkConnector.isClient) && NetworkMapSharedClient.Instance.TryGetPlayerForId(this.ownerID, out _))
        {
            List<NetworkInventorySlot> list = new List<NetworkInventorySlot>();
            DidBuildConveyor didBuildConveyor = default(DidBuildConveyor);
            didBuildConveyor.beltDatas = this.beltDatas;
            Dictionary<BuildCost, int> dictionary = new Dictionary<BuildCost, int>();
            foreach (ConveyorBuilder.TempBeltData tempBeltData in didBuildConveyor.beltDatas)
            {
                if (!dictionary.ContainsKey(tempBeltData.cost))
                {
                    dictionary.Add(tempBeltData.cost, 0);
                }
            }
            // Example: three belts with the same cost of resourceID 5 and quantity 2 are counted
            // as 3 and produce one slot with resID 5 and quantity -6.
            foreach (ConveyorBuilder.TempBeltData tempBeltData2 in didBuildConveyor.beltDatas)
            {
                dictionary[tempBeltData2.cost] = dictionary[tempBeltData2.cost] + 1;
            }
            foreach (KeyValuePair<BuildCost, int> keyValuePair in dictionary)
            {
                list.Add(new NetworkInventorySlot
                {
                    slotIndex = -1,
                    resID = keyValuePair.Key.resourceID,
                    quantity = -keyValuePair.Key.quantity * keyValuePair.Value
                });
            }
            // inventoryChange is set before the Action is created from HandleValidityCheck,
            // because that delegate holds a boxed copy of the didBuildConveyor struct taken at
            // that point.
            didBuildConveyor.inventoryChange = list.ToArray();
            BuildValidityCheckAction buildValidityCheckAction = default(BuildValidityCheckAction);
            buildValidityCheckAction.options = new string[]
            {
                "CanAfford",
                "NoOverlap"
            };
            buildValidityCheckAction.actionInfo = this;
            BuildValidityCheckAction buildValidityCheckAction2 = buildValidityCheckAction;
            Action<bool> owner = new Action<bool>(didBuildConveyor.HandleValidityCheck);
            NetworkLogger.LogAction(NetworkActions.TEMP_CONVEYOR_RESULT, NetworkConnector.isHost ? "Host" : "Client", "Validity Check", 2);
            BuildValidityChecker.Instance.CheckValidity(buildValidityCheckAction2, owner);
        }
    }
}
