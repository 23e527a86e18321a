using System;

[Serializable]
public class ResourceRemapping
{
    public ResourceInfo input;
    public ResourceInfo output;
}
