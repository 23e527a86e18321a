using System;

[Serializable]
public class ExchangeMachineAction : NetworkAction
{
    public ExchangeMachineInfo info;

    public SlotTransferMode mode;

    public bool directExchange;

    public bool clearBuffer;
}
