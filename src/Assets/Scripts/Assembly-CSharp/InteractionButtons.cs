/*
 * Serializable flags; both enable flags start true and both show flags start false.
 */
using System;

[Serializable]
public class InteractionButtons
{
	public bool enableTransfer = true;

	public bool enableDropOff = true;

	public bool showTransfer;

	public bool showDropOff;
}
