using System.Collections.Generic;

// Token: 0x02000528 RID: 1320
public interface CloudSaveMgr
{
	// Token: 0x06001D12 RID: 7442
	string[] ListCloudSaves();

	// Token: 0x06001D13 RID: 7443
	byte[] LoadCachedMetadata(string filename);

	// Token: 0x06001D14 RID: 7444
	int WriteCloudSave(string filename, Dictionary<string, byte[]> blobs);

	// Token: 0x06001D15 RID: 7445
	int LoadCloudSave(string filename, string blobName, List<byte> data);

	// Token: 0x06001D16 RID: 7446
	int DeleteCloudSave(string filename);
}
