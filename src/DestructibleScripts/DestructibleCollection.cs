/*
 * Serializable counts of collected materials keyed by string; ReadDict returns the live
 * dictionary, not a copy.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DestructibleCollection
{
    public Dictionary<string, int> matsCollected = new Dictionary<string, int>();

    public Dictionary<string, int> ReadDict()
    {
        return matsCollected;
    }
}
