/// <summary>
/// Holds one transit cable save-data object, created with the helper.
/// </summary>
public class TransitCableSaveDataHelper {
    public SaveState.TransitCableSaveData saveInstance = new SaveState.TransitCableSaveData();
}
