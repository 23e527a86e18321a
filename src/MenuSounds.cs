public enum MenuSounds
{
	Click,
	Confirm,
	Back,
	Pause
}
