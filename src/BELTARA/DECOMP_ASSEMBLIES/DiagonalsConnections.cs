using System;

// Token: 0x020002D8 RID: 728
[Flags]
public enum DiagonalsConnections
{
	// Token: 0x04000E34 RID: 3636
	NONE = 0,
	// Token: 0x04000E35 RID: 3637
	Edge_LY_HZ = 1,
	// Token: 0x04000E36 RID: 3638
	Edge_LY_HX = 2,
	// Token: 0x04000E37 RID: 3639
	Edge_LY_LZ = 4,
	// Token: 0x04000E38 RID: 3640
	Edge_LY_LX = 8,
	// Token: 0x04000E39 RID: 3641
	Edge_HY_HZ = 16,
	// Token: 0x04000E3A RID: 3642
	Edge_HY_HX = 32,
	// Token: 0x04000E3B RID: 3643
	Edge_HY_LZ = 64,
	// Token: 0x04000E3C RID: 3644
	Edge_HY_LX = 128,
	// Token: 0x04000E3D RID: 3645
	Edge_HX_HZ = 256,
	// Token: 0x04000E3E RID: 3646
	Edge_HX_LZ = 512,
	// Token: 0x04000E3F RID: 3647
	Edge_LX_LZ = 1024,
	// Token: 0x04000E40 RID: 3648
	Edge_LX_HZ = 2048,
	// Token: 0x04000E41 RID: 3649
	Corner_LY_HX_HZ = 4096,
	// Token: 0x04000E42 RID: 3650
	Corner_LY_HX_LZ = 8192,
	// Token: 0x04000E43 RID: 3651
	Corner_LY_LX_LZ = 16384,
	// Token: 0x04000E44 RID: 3652
	Corner_LY_LX_HZ = 32768,
	// Token: 0x04000E45 RID: 3653
	Corner_HY_HX_HZ = 65536,
	// Token: 0x04000E46 RID: 3654
	Corner_HY_HX_LZ = 131072,
	// Token: 0x04000E47 RID: 3655
	Corner_HY_LX_LZ = 262144,
	// Token: 0x04000E48 RID: 3656
	Corner_HY_LX_HZ = 524288
}
