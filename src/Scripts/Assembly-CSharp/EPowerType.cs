/// <summary>
/// Two-member enum: None is 0 and Consumer is 1.
/// </summary>
public enum EPowerType
{
	None,
	Consumer
}
