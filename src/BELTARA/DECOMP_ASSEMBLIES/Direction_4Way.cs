// Token: 0x020002C6 RID: 710
public enum Direction_4Way
{
	// Token: 0x04000E10 RID: 3600
	None,
	// Token: 0x04000E11 RID: 3601
	Up,
	// Token: 0x04000E12 RID: 3602
	Left,
	// Token: 0x04000E13 RID: 3603
	Right,
	// Token: 0x04000E14 RID: 3604
	Down
}
