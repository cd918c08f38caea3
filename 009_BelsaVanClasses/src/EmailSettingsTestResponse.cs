/*
 * Result of testing an email setting: a success flag plus error text.
 */
namespace BelsaVan.Classes
{
    public class EmailSettingsTestResponse
    {
        public bool Success { get; set; }
        public string ErrorResponse { get; set; }
    }
}
