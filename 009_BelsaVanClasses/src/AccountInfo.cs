/*
 * Json.NET shape for an account's int id, Guid identifier and creation and expiration dates; the
 * nullable DateTimes let either date be absent instead of defaulting to DateTime.MinValue.
 */
using System;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class AccountInfo
    {
        [JsonProperty(PropertyName = "accountID")]
        public int AccountID { get; set; }
        [JsonProperty(PropertyName = "accountIdentifier")]
        public Guid AccountIdentifier { get; set; }
        [JsonProperty(PropertyName = "createdOn")]
        public DateTime? CreatedOn { get; set; }
        [JsonProperty(PropertyName = "expirationDate")]
        public DateTime? ExpirationDate { get; set; }
    }
}
