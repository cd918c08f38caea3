/*
 * Holds the two endpoint address strings as settable properties.
 */
namespace UtopiaAPIAccess.Classes
{
    public class EndpointSettings
    {
        public string Url { get; set; }
        public string UtopiaUrl { get; set; }
    }
}
