/*
 * Connection test outcomes; OK is 0, so an unset default reads as OK.
 */
namespace SharedLogic.Enums
{
    public enum ConnectionTestResult
    {
        OK,
        CertificateIssue,
        Error
    }
}
