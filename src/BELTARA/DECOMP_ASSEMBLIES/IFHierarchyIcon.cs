// Token: 0x020008A5 RID: 2213
public interface IFHierarchyIcon
{
	// Token: 0x170003E3 RID: 995
	// (get) Token: 0x06003C57 RID: 15447
	string EditorIconPath { get; }
}
