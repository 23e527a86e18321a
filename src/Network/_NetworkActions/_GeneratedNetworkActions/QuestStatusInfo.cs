/*
 * Hands the quest ids, the started count and the sender name to this client's PlayerQuestSystem.
 */
using System;
using System.Runtime.CompilerServices;

[System.Serializable]
public class QuestStatusInfo : NetworkActionInfo
{
	public int[] questIDs;
	public int numStarted;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		PlayerQuestSystem instance = PlayerQuestSystem.instance;
		instance.UpdateCurrentQuests(this.questIDs, base.senderDisplayNameRichText, this.numStarted);
	}
}
