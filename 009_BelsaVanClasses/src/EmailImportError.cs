/*
 * Records one failed email import: an id, the message subject, the error text and when it
 * occurred, under camelCase JSON keys.
 */
using Newtonsoft.Json;
using System;

namespace BelsaVan.Classes
{
    public class EmailImportError
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        [JsonProperty("occurredOn")]
        public DateTime OccurredOn { get; set; }
    }
}
