using System;

[Serializable]
public class CompleteResourceGateAction : NetworkAction
{
    public CompleteResourceGateInfo info;
}
