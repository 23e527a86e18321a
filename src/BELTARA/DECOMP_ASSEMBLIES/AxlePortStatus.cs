// Token: 0x0200038A RID: 906
public enum AxlePortStatus
{
	// Token: 0x0400112E RID: 4398
	Closed,
	// Token: 0x0400112F RID: 4399
	Connected
}
