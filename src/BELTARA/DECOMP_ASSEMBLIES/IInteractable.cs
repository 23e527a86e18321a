// Token: 0x02000352 RID: 850
public interface IInteractable
{
	// Token: 0x1700022A RID: 554
	// (get) Token: 0x060016D1 RID: 5841
	GenericMachineInstanceRef myMachineRef { get; }

	// Token: 0x1700022B RID: 555
	// (get) Token: 0x060016D2 RID: 5842
	string interactButtonPromptOverride { get; }

	// Token: 0x1700022C RID: 556
	// (get) Token: 0x060016D3 RID: 5843
	bool interactable { get; }

	// Token: 0x1700022D RID: 557
	// (get) Token: 0x060016D4 RID: 5844
	bool showHudPrompt { get; }

	// Token: 0x060016D5 RID: 5845
	void Interact();
}
