/*
 * Json.NET shape for a request to change account details, carrying a name, company, email, phone,
 * free-text comments and a contact type, with the kind of change in ChangeType.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class AccountChangeRequest
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        [JsonProperty(PropertyName = "companyName")]
        public string CompanyName { get; set; }
        [JsonProperty(PropertyName = "emailAddress")]
        public string EmailAddress { get; set; }
        [JsonProperty(PropertyName = "phoneNumber")]
        public string PhoneNumber { get; set; }
        [JsonProperty(PropertyName = "additionalComments")]
        public string AdditionalComments { get; set; }
        [JsonProperty(PropertyName = "contactType")]
        public ContactTypeEnum ContactType { get; set; }
        /// <summary>
        /// The JSON key is updateType, not changeType, so payloads must use that name.
        /// </summary>
        [JsonProperty(PropertyName = "updateType")]
        public AccountChangeRequestEnum ChangeType { get; set; }
    }
}
