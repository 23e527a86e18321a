using System;

[Serializable]
public class BuildWithRecipeAction : BuildMachineAction
{
    public BuildWithRecipeInfo info;
}
