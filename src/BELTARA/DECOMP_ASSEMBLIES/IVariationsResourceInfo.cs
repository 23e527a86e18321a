using System.Collections.Generic;

// Token: 0x020008B0 RID: 2224
public interface IVariationsResourceInfo
{
	// Token: 0x06003C8C RID: 15500
	List<NamedSprite> GetVariationsData();

	// Token: 0x06003C8D RID: 15501
	void SelectVariantData(int index);

	// Token: 0x06003C8E RID: 15502
	int GetSelectedIndex();
}
