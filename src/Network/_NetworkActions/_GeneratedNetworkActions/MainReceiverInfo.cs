/*
 * Client-side reaction to a signal being queued on or removed from a receiver. It resets the local
 * builder and logs the change against whichever machine this client has open in the inventory UI.
 * Queueing also raises a low-priority device-warning notification and a pending event-log entry,
 * and registers cleanups that remove both.
 */
using Mirror;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[System.Serializable]
public class MainReceiverInfo : NetworkActionInfo
{
	public MainReceiverInfo.ReceiverInteraction interaction;
	public int signalID;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		PlayerBuilder mouseBuilding = Player.instance.builder;
		mouseBuilding.ResetCurrentBuilder();
		GenericMachineInstanceRef inventorySlot = InventoryUIController.openMachine;
		GameApplication instance = GameApplication.instance;
		// signalID must be a key of SaveState.narrativeEntryDict, because both branches index it
		// directly.
		if (MainReceiverInfo.ReceiverInteraction.Queue == this.interaction)
		{
			instance.ResponseLoggingDoNotification(string.Format("<color=yellow>queued</color> {0} to receiver {1}", SaveState.narrativeEntryDict[this.signalID].shortText, inventorySlot.GetGridInfo().unityMachineAABB.center), base.senderDisplayNameRichText);
			SaveState.narrativeEntryDict[this.signalID].PostId();
			UINotification uinotification = instance.ShowNotification(UINotifications.DeviceWarning, MachineUIRegistration.GetMachineName(inventorySlot));
			SaveState.narrativeEntryDict[this.signalID].GetPingBadEvent();
			uinotification.uiNotificationPriority = -1f;
			UIEventLogEntry pendingEventLogEntry = PendingUIEventLog.Add(UIEventLogEntry.GetNotificationUIEventLogEntry(UINotifications.DeviceWarning, "Distant " + MachineUIRegistration.GetMachineName(inventorySlot)));
			// The pending log entry is removed when the notification finishes hiding. If the
			// AddCleanup actions run first, they remove the entry and hide the notification
			// instead.
			uinotification.OnHideComplete += delegate()
			{
				UIEventLog.RemoveEventLogEntry(pendingEventLogEntry);
			};
			instance.AddCleanup(new Action(pendingEventLogEntry.RemoveFromPendingQueue));
			instance.AddCleanup(delegate()
			{
				instance.HideNotification(uinotification, false);
			});
			return;
		}
		if (MainReceiverInfo.ReceiverInteraction.Dequeue == this.interaction)
		{
			instance.ResponseLoggingDoNotification(string.Format("Removed {0} from receiver {1}", SaveState.narrativeEntryDict[this.signalID].shortText, inventorySlot.GetGridInfo().unityMachineAABB.center), base.senderDisplayNameRichText);
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		// actionType here is the field inherited from NetworkActionInfo.
		return string.Format("{0} {1} signal {2} from {3}", new object[]
		{
			this.actionType,
			this.interaction,
			this.signalID,
			base.senderDisplayNameRichText
		});
	}
	public enum ReceiverInteraction
	{
		Queue,
		Dequeue
	}
}
