/*
 * Reports a player activity the client detected (walking, sprinting, jumping, looking around,
 * using a tool, opening a menu) to the host's PlayerQuestSystem; the action is always accepted.
 */
using Mirror;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public class QuestStatusAction : NetworkAction
{
	public EmptyNetworkInfo info;
	public QuestStatusAction.ClientAuthQuests questCompleted;
	public int extraData;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return this.info;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		// extraData is a resource id for UseTool and a QuestMenus value for OpenMenu; other cases
		// ignore it, and unknown values do nothing.
		switch (this.questCompleted)
		{
		case QuestStatusAction.ClientAuthQuests.Walk:
			PlayerQuestSystem.instance.OnWalk();
			break;
		case QuestStatusAction.ClientAuthQuests.Sprint:
			PlayerQuestSystem.instance.OnSprint();
			break;
		case QuestStatusAction.ClientAuthQuests.Jump:
			PlayerQuestSystem.instance.OnJump();
			break;
		case QuestStatusAction.ClientAuthQuests.Look:
			PlayerQuestSystem.instance.OnLookAround();
			break;
		case QuestStatusAction.ClientAuthQuests.UseTool:
			// The as cast gives null when the resource is not an EquippableResourceInfo.
			PlayerQuestSystem.instance.OnUseTool(SaveState.GetResInfoFromId(this.extraData) as EquippableResourceInfo);
			break;
		case QuestStatusAction.ClientAuthQuests.OpenMenu:
			PlayerQuestSystem.instance.OnOpenMenu((QuestStatusAction.QuestMenus)this.extraData);
			break;
		}
		return true;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		// extraData is shown as a QuestMenus value for every quest; a number outside the enum
		// prints as the number.
		return string.Format("{0} {1} {2}", this.actionType, this.questCompleted, (QuestStatusAction.QuestMenus)this.extraData);
	}
	public enum ClientAuthQuests
	{
		Walk,
		Sprint,
		Jump,
		Look,
		UseTool,
		OpenMenu
	}
	public enum QuestMenus
	{
		Log,
		Journal,
		Research,
		Crafting,
		DataBank
	}
}
