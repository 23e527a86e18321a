using System;

[Serializable]
public class ChangeFilterAction : NetworkAction
{
    public ChangeFilterInfo info;
}
