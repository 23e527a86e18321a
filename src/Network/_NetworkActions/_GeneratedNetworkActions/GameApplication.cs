/*
 * Lazily created application singleton that tracks notifications, cleanup actions and the last
 * memory tree build answer. ShowNotification creates, records and logs a notification;
 * HideNotification removes it from the list and then hides it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class GameApplication : MonoBehaviour
{
	public static GameApplication _instance;

	public bool memoryTreeCanBuild;
	public List<UINotification> notifications = new List<UINotification>();
	public List<Action> cleanups = new List<Action>();

	public static GameApplication instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("GameApplication").AddComponent<GameApplication>();
			}
			return _instance;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResponseLoggingDoNotification(string message, string sender)
	{
		// With a null or empty sender only the message is logged; otherwise it is logged as
		// "sender: message".
		Debug.Log(string.IsNullOrEmpty(sender) ? message : sender + ": " + message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MemoryTreePlacingHandleResponse(bool canBuild)
	{
		memoryTreeCanBuild = canBuild;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public UINotification ShowNotification(UINotifications type, string message)
	{
		UINotification notification = new UINotification(type, message);
		notifications.Add(notification);
		// UINotifications.ToString returns the name, so this logs, for example, "DeviceWarning:
		// text".
		Debug.Log(type + ": " + message);
		return notification;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HideNotification(UINotification notification, bool immediate)
	{
		// Hide runs only when the notification was in the list, so hiding it twice, or hiding one
		// that is not tracked, does nothing.
		if (notifications.Remove(notification))
		{
			notification.Hide();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddCleanup(Action cleanup)
	{
		// Actions are only queued here, and duplicates are kept.
		cleanups.Add(cleanup);
	}
}
