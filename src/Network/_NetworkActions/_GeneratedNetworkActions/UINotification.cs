/*
 * A notification with a type, message and priority. Hide raises OnHideComplete for any subscribers
 * and does nothing when there are none.
 */
using System;
using System.Runtime.CompilerServices;

public class UINotification
{
	public UINotifications type;
	public string message;
	public float uiNotificationPriority;

	public event Action OnHideComplete;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public UINotification(UINotifications type, string message)
	{
		this.type = type;
		this.message = message;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Hide()
	{
		OnHideComplete?.Invoke();
	}
}
