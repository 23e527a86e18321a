using System;

[Serializable]
public class HitDestructibleAction : NetworkAction
{
    public HitDestructibleInfo info;
}
