/*
 * An email template's id, its EmailEnum type and content text.
 */
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class EmailTemplate
    {
        public int Id { get; set; }
        public EmailEnum Type { get; set; }
        public string Content { get; set; }
    }
}
