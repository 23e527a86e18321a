using System;

[Serializable]
public class InteractAction : NetworkAction
{
    public InteractInfo info;
}
