// Token: 0x0200089B RID: 2203
public interface IVoxelChunkOccludable
{
	// Token: 0x06003C29 RID: 15401
	void UpdateOcclusion();
}
