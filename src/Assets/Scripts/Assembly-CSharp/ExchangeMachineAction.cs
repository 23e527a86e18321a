/*
 * Network action carrying an ExchangeMachineInfo. The host runs Exchange with the action's own
 * mode, whereas non-host clients derive the mode from the quantity.
 */
using Mirror;
using System.Runtime.CompilerServices;
using System;

[Serializable]
public class ExchangeMachineAction : NetworkAction
{
    public ExchangeMachineInfo info;

    public SlotTransferMode mode;

    public bool directExchange;

    public bool clearBuffer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return this.info.Exchange(this.mode);
    }
}
