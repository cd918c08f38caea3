/*
 * Request body for emailing the files at the listed node ids to a list of addresses, with a
 * subject and content, under camelCase JSON keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    public class EmailFilesRequest
    {
        /// <summary>
        /// Nullable, so a request may name no email setting.
        /// </summary>
        [JsonProperty("emailSettingID")]
        public int? EmailSettingID { get; set; }

        [JsonProperty("to")]
        public List<string> To { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("fileNodeIDs")]
        public List<long> FileNodeIDs { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }
    }
}
