using System;

[Serializable]
public class CheatAction : NetworkAction
{
    public CheatInfo info;
}
