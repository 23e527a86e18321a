/// <summary>
/// Holds the prompt set bound to a tracker, which ButtonPrompts.SwapTo assigns, along with an order
/// flag.
/// </summary>
public class EventTracker
{
	public ControllerInventoryButtonPrompts prompts;

	public bool invertOrder;
}
