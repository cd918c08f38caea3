/*
 * Holds only a string Id and has no JSON attributes, so default Json.NET naming applies.
 */
namespace BelsaVan.Classes
{
    public class AccountEvent
    {
        public string Id { get; set; }

    }
}
