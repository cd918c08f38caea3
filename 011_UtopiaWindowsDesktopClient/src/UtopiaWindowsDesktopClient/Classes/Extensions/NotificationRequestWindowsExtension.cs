/*
 * Adapts shared notification data for the Notification.Wpf library: one helper maps a style enum
 * to a notification type, and another turns a button into its click action.
 */
using SharedLogic.Classes;
using SharedLogic.Enums;

namespace UtopiaWindowsDesktopClient.Classes.Extensions
{
    public static class NotificationRequestWindowsExtension
    {
        public static Notification.Wpf.NotificationType ConvertEnumToNotificationType(this NotificationStyleEnum notificationStyleEnum)
        {
            // Warning and Error keep their styles; other styles fall back to a plain notification.
            if(notificationStyleEnum == NotificationStyleEnum.Warning)
            {
                return Notification.Wpf.NotificationType.Warning;
            } else if(notificationStyleEnum == NotificationStyleEnum.Error)
            {
                return Notification.Wpf.NotificationType.Error;
            } else
            {
                return Notification.Wpf.NotificationType.Notification;
            }
        }

        /// <summary>
        /// A null button yields null, while a button with no OnClick yields an empty action, so any
        /// non-null button gives a callable action.
        /// </summary>
        public static System.Action GetOnClick(this NotificationButton button)
        {
            if(button == null)
            {
                return null;
            }

            if(button?.OnClick == null)
            {
                return () => { };
            } else
            {
                return button?.OnClick;
            }
        }
    }
}
