using System;

[Serializable]
public class MainReceiverAction : NetworkAction
{
    public MainReceiverInfo info;
}
