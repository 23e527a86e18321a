// Token: 0x02000007 RID: 7
public enum AddResourceValidationType
{
	// Token: 0x0400001F RID: 31
	UI_Command,
	// Token: 0x04000020 RID: 32
	InserterResTypeCompatibility,
	// Token: 0x04000021 RID: 33
	InserterReady,
	// Token: 0x04000022 RID: 34
	InventoryTransfer,
	/// <summary>
	/// Values are implicit and positional, so inserting a member shifts the integers of all later
	/// ones.
	/// </summary>
	None,
	All,
	Exact,
	StackLimited
}
