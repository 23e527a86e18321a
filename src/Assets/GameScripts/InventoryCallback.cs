/// <summary>
/// A plain record of an operation name, an integer key and a value, filled in by its constructor.
/// </summary>
public class InventoryCallback
{
    public string operation;
    public int key;
    public object value;

    public InventoryCallback(string operation, int key, object value)
    {
        this.operation = operation;
        this.key = key;
        this.value = value;
    }
}
