/*
 * Pairs an email address with its recipient type; the parameterless constructor leaves Email null
 * and the type at its default.
 */
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class EmailRecipient
    {
        public string Email { get; set; }
        public EmailRecipientType EmailRecipientType { get; set; }

        public EmailRecipient() { }
        public EmailRecipient(string email, EmailRecipientType emailRecipientType)
        {
            Email = email;
            EmailRecipientType = emailRecipientType;
        }
    }
}
