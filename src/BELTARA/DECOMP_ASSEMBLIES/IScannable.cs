// Token: 0x02000355 RID: 853
public interface IScannable
{
	// Token: 0x060016F5 RID: 5877
	float Scan(bool isScanning);

	// Token: 0x060016F6 RID: 5878
	bool HasAlreadyBeenScanned();
}
