using SharedLogic.Classes;
using SharedLogic.Enums;

namespace UtopiaWindowsDesktopClient.Classes.Extensions
{
    public static class NotificationRequestWindowsExtension
    {
        public static Notification.Wpf.NotificationType ConvertEnumToNotificationType(this NotificationTypeEnum notificationTypeEnum)
        {
            // WARNING maps to the Success style; unknown values fall back to a plain notification.
            if(notificationTypeEnum == NotificationTypeEnum.WARNING)
            {
                return Notification.Wpf.NotificationType.Success;
            } else if(notificationTypeEnum == NotificationTypeEnum.ERROR)
            {
                return Notification.Wpf.NotificationType.Error;
            } else
            {
                return Notification.Wpf.NotificationType.Notification;
            }
        }

        /// <summary>
        /// Null button gives null, meaning no action; a button without a handler gives a no-op.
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
