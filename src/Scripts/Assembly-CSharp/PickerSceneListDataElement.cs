/// <summary>
/// Empty class; other UI code passes its instances around as element data.
/// </summary>
public class PickerSceneListDataElement
{
}
