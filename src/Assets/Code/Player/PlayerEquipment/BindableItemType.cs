/// <summary>
/// Whether a binding holds nothing or an item.
/// </summary>
public enum BindableItemType {
    None,
    Item
}
