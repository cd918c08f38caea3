/*
 * Message with an ID, optional repeat delay and optional feature flag; with no JsonProperty
 * attributes, the serializer's default naming applies.
 */
namespace BelsaVan.Classes
{
    public class NudgeMessage
    {
        public int Id { get; set; }
        public string Message { get; set; }
        public double? RepeatDelay { get; set; }
        public int? FeatureFlagEnum { get; set; }
    }
}
