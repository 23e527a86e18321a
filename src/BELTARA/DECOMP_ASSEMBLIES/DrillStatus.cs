// Token: 0x0200038E RID: 910
public enum DrillStatus
{
	// Token: 0x0400113A RID: 4410
	Running,
	// Token: 0x0400113B RID: 4411
	NotPowerfulEnough,
	// Token: 0x0400113C RID: 4412
	ProtectedArea
}
