/*
 * Three alert levels, numbered 0 to 2 in declaration order.
 */
namespace SharedLogic.Enums
{
    public enum AlertTypeEnum
    {
        Information,
        Warning,
        Error
    }
}
