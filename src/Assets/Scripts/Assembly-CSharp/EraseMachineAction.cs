using System;

[Serializable]
public class EraseMachineAction : NetworkAction
{
    public EraseMachineInfo info;
}
