/*
 * Four check-in notification kinds; default value is AutomaticallyCheckedIn, numbered from 0.
 */
namespace SharedLogic.Enums
{
    public enum NotificationTypeEnum
    {
        AutomaticallyCheckedIn,
        ReadyForCheckIn,
        SuccessfullyCheckedIn,
        ErrorCheckingIn
    }
}
