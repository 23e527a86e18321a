/// <summary>
/// Conveyor build result whose success flag is set by the validity check callback.
/// </summary>
public struct DidBuildConveyor
{
    public ConveyorBuilder.TempBeltData[] beltDatas;
    public NetworkInventorySlot[] inventoryChange;
    public bool succeeded;

    public void HandleValidityCheck(bool isValid)
    {
        succeeded = isValid;
    }
}
