using System;

[Serializable]
public class ExplodeAction : NetworkAction
{
    public ExplodeActionInfo info;
}
