using System;

[Serializable]
public class HarvestPlantAction : NetworkAction
{
    public HarvestPlantInfo info;
}
