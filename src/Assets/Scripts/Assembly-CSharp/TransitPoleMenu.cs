/*
 * On player 0's action 21 or Interact press, ends an active search first, otherwise closes the
 * menu; SoftRefresh clears searching.
 */
using Rewired;

public class TransitPoleMenu : UIMenu
{
	public bool searching;

	public override void ProcessInput()
	{
		if (ReInput.players.GetPlayer(0).GetButtonDown(21) || ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.Interact))
		{
			if (searching)
			{
				searching = false;
			}
			else
			{
				TransitionOut(true);
			}
		}
	}

	public override void SoftRefresh()
	{
		searching = false;
	}
}
