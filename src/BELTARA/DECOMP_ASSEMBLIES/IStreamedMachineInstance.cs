// Token: 0x02000887 RID: 2183
public interface IStreamedMachineInstance
{
	// Token: 0x060039BB RID: 14779
	MachineBasedLogisticsObject GetLogisticsObject();

	// Token: 0x060039BC RID: 14780
	void SetErasingStatus(bool isErasing);

	// Token: 0x060039BD RID: 14781
	ref StreamedMachineCommonData GetCommonData();

	// Token: 0x060039BE RID: 14782
	bool UpdateMaterialPropVariations(ref StreamedMachineCommonData commonData);

	// Token: 0x060039BF RID: 14783
	void OnBuild(ref StreamedMachineCommonData commonData);

	// Token: 0x060039EE RID: 14830
	void SetOutline(bool on);

	// Token: 0x060039EF RID: 14831
	void RenderOutline();
}
