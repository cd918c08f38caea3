/*
 * Single-method contract for displaying a NotificationRequest; it returns nothing, so callers get
 * no result.
 */
using SharedLogic.Classes;

namespace SharedLogic.PlatformSpecificManagers.Interfaces
{
    public interface INotificationManager
    {
        void DisplayNotification(NotificationRequest notificationRequest);
    }
}
