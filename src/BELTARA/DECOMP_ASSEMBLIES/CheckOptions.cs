// Token: 0x02000362 RID: 866
public enum CheckOptions
{
	// Token: 0x0400110C RID: 4364
	None = 0,
	// Token: 0x0400110D RID: 4365
	CheckVoxels = 1,
	// Token: 0x0400110E RID: 4366
	CheckWater = 2,
	// Token: 0x0400110F RID: 4367
	CheckProtected = 4,
	// Token: 0x04001110 RID: 4368
	CheckOthersClearance = 8,
	// Token: 0x04001111 RID: 4369
	CheckObstruction = 16,
	// Token: 0x04001112 RID: 4370
	CheckPlayer = 32,
	// Token: 0x04001113 RID: 4371
	CheckPersonalClearance = 64,
	// Token: 0x04001114 RID: 4372
	CheckCoordOutOfBounds = 128,
	// Token: 0x04001115 RID: 4373
	CheckBuildableSurface = 256,
	// Token: 0x04001116 RID: 4374
	CheckOtherMachines = 512,
	// Token: 0x04001117 RID: 4375
	ALL = 1023,
	// Token: 0x04001118 RID: 4376
	DEFAULT = 1023,
	// Token: 0x04001119 RID: 4377
	STRUCTURE_DEFAULT = 1020,
	// Token: 0x0400111A RID: 4378
	WATER_PLACEABLE = 1021
}
