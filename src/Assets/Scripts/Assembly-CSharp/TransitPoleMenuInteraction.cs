/// <summary>
/// Adds to the base check: the interaction is not available while its cached TransitPoleMenu is
/// searching.
/// </summary>
public class TransitPoleMenuInteraction : MachineMenuInteraction
{
	public override bool interactable
	{
		get
		{
			if (!base.interactable)
			{
				return false;
			}
			TransitPoleMenu menu = this.cachedMenu as TransitPoleMenu;
			return menu == null || !menu.searching;
		}
	}
}
