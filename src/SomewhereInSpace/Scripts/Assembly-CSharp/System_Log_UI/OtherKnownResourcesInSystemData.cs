using System;

/// <summary>
/// Serializable record of an ore frequency and a sample ore id.
/// </summary>
[Serializable]
public class OtherKnownResourcesInSystemData
{
    public int oreFrequency;
    public int sampleOreID;
}
