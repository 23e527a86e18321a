using System;

[Serializable]
public class DeactivateTechAction : NetworkAction
{
    public DeactivateTechInfo info;
}
