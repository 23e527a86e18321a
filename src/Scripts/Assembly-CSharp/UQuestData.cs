/*
 * Quest save data holding a tutorial name; CreateLockedSlotDescription builds a named description
 * and registers it in the static lookup, replacing any earlier one with that name.
 */
using System.Runtime.CompilerServices;

public class UQuestData
{
	public string tutorial;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetTutorial(string tutorialName)
	{
		tutorial = tutorialName;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public LockedSlotDescription CreateLockedSlotDescription(string name)
	{
		LockedSlotDescription description = new LockedSlotDescription();
		description.name = name;
		LockedSlotDescription.descriptionsByName[name] = description;
		return description;
	}
}
