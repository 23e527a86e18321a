// Token: 0x020002C5 RID: 709
public enum Direction_6Way
{
	// Token: 0x04000E0A RID: 3594
	None = -1,
	// Token: 0x04000E0B RID: 3595
	Forward,
	// Token: 0x04000E0C RID: 3596
	Right,
	// Token: 0x04000E0D RID: 3597
	Back,
	// Token: 0x04000E0E RID: 3598
	Left,
	// Token: 0x04000E0F RID: 3599
	Up,
	// Token: 0x04000E10 RID: 3600
	Down
}
