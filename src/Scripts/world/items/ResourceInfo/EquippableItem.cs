/// <summary>
/// Plain class recording which Player owns the item.
/// </summary>
public class EquippableItem
{
    public Player owner;
}
