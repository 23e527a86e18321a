/*
 * Log warning keyed by the number of its WarningType, so repeating a warning updates its existing
 * card while different warnings stack, and it keeps the inherited ToString.
 */
using UnityEngine;

public class WarningSystemMessage : SystemMessageInfo
{
    public enum WarningType
    {
        InventoryFull,
        StrongerToolRequired,
        ProtectedArea,
        NeedScanner,
        SafeSprintEnabled,
        SafeSprintDisabled
    }

    public WarningType warningType;

    public override MessageType type => MessageType.Warning;
    public override int ID => (int)warningType;

    public WarningSystemMessage(WarningType warning)
    {
        warningType = warning;
    }
}
