/*
 * Five notification styles numbered 0 to 4; default value is Information.
 */
namespace SharedLogic.Enums
{
    public enum NotificationStyleEnum
    {
        Information,
        Success,
        Warning,
        Error,
        Notification
    }
}
