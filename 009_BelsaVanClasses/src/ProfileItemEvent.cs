/*
 * A bare data holder whose only member is the string Id.
 */
namespace BelsaVan.Classes
{
    public class ProfileItemEvent
    {
        public string Id { get; set; }
    }
}
