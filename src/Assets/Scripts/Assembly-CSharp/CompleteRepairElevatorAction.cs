using System;

[Serializable]
public class CompleteRepairElevatorAction : NetworkAction
{
    public CompleteRepairElevatorInfo info;
}
