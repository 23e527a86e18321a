using System;

[Serializable]
public class CraftAction : NetworkAction
{
    public bool clear;

    public int resID;

    public int amount;

    public CraftInfo info;
}
