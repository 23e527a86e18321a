/*
 * Resource name, amount and inventory slot, serializable by Unity and by MessagePack with name
 * keys.
 */
using System;
using MessagePack;

[Serializable]
[MessagePackObject(true)]
public class SerializedStartingResource
{
    public string resourceName;
    public int amount;
    public int inventoryIndex;
}
