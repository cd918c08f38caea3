/*
 * Describes where imported email goes: a mailbox folder path, the nested EmailSetting used to
 * reach the mailbox, and the destination node by id and path. Status fields hold the last check
 * time, whether the destination node is invalid, and error text, all mapped to camelCase JSON
 * keys.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class EmailImportMapping
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("createdByUserID")]
        public long CreatedByUserID { get; set; }

        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        [JsonProperty("nodeID")]
        public long NodeID { get; set; }

        [JsonProperty("emailSetting")]
        public EmailSetting EmailSetting { get; set; }

        /// <summary>
        /// LastCheckedOn is the only field in this class that goes through DateUtcConverter; as a
        /// non-nullable DateTime it holds DateTime.MinValue until assigned.
        /// </summary>
        [JsonProperty("lastCheckedOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime LastCheckedOn { get; set; }

        [JsonProperty("emailFolderPath")]
        public string EmailFolderPath { get; set; }

        [JsonProperty("storeType")]
        public EmailImportStoreTypeEnum StoreType { get; set; }

        [JsonProperty("importedMappingsDestination")]
        public ImportedMappingsDestinationEnum ImportedMappingsDestination { get; set; }

        [JsonProperty("nodePath")]
        public string NodePath { get; set; }

        [JsonProperty("isAccountMapping")]
        public bool IsAccountMapping { get; set; }

        [JsonProperty("invalidDestinationNode")]
        public bool InvalidDestinationNode { get; set; }

        [JsonProperty("errorMessages")]
        public string ErrorMessages { get; set; }
    }
}
