/// <summary>
/// Global access point holding a StateOfTheUnion and exposing the HUD singleton as playerHUD.
/// </summary>
public class For
{
	public static For Instance = new For();

	public StateOfTheUnion stateOfTheUnion = new StateOfTheUnion();

	public HUD playerHUD
	{
		get
		{
			return HUD.instance;
		}
	}
}
