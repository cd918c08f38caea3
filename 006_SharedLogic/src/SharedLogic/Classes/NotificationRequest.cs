/*
 * Describes a notification: text, style, type, up to two buttons, expiry time and close and click
 * callbacks. OnClick is virtual so subclasses can wrap it.
 */
using System;
using SharedLogic.Enums;

namespace SharedLogic.Classes
{
	public class NotificationRequest
	{
		public string ClientId { get; set; }
		public string Title { get; set; }
		public string Message { get; set; }
		public NotificationStyleEnum NotificationStyle { get; set; }
		public NotificationTypeEnum NotificationType { get; set; }
		public NotificationButton Button1 { get; set; }
		public NotificationButton Button2 { get; set; }
		public TimeSpan NotifyExpirationTime { get; set; }
		public Action OnClose { get; set; }
		public virtual Action OnClick { get; set; }
	}
}
