/*
 * Carries the settings for importing users and nodes from CSV text into an account, along with the
 * per-line results the server returns. The operation points at CSV columns by index for role and
 * node names. It also holds nested settings for permissions, notifications and profile field
 * mapping, which apply to whatever the import creates. Each CsvResponse reports one line, and its
 * Error flag marks a failure.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    // The CSV Import class used to import Users and Nodes
    public class CsvImportOperation
    {
        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        [JsonProperty("csvText")]
        public string CsvText { get; set; }

        [JsonProperty("ignoreTopRow")]
        public bool IgnoreTopRow { get; set; }

        [JsonProperty("createRoles")]
        public bool CreateRoles { get; set; }

        /// <summary>
        /// A write-only legacy alias. A non-null value read from the old roleEmailColumn key is
        /// copied into RoleNameColumn. A null is ignored, so it cannot clear a value, and nothing
        /// is written back under the old key. If both keys appear, the one read later wins. For
        /// example, roleEmailColumn 3 followed by roleNameColumn 5 ends as 5, while the reverse
        /// order ends as 3.
        /// </summary>
        [Obsolete]
        [JsonProperty("roleEmailColumn")]
        public int? RoleEmailColumn { set { if (value.HasValue) RoleNameColumn = value; } }

        [JsonProperty("roleNameColumn")]
        public int? RoleNameColumn { get; set; }

        [JsonProperty("groupRoleName")]
        public string GroupRoleName { get; set; }

        /// <summary>
        /// Nullable, so an import can leave the license unset.
        /// </summary>
        [JsonProperty("userLicense")]
        public UserLicenseEnum? UserLicense { get; set; }

        [JsonProperty("createNodes")]
        public bool CreateNodes { get; set; }

        [JsonProperty("nodeNameColumn")]
        public int? NodeNameColumn { get; set; }

        /// <summary>
        /// Nullable, so an import can name no container node.
        /// </summary>
        [JsonProperty("containerNodeID")]
        public long? ContainerNodeID { get; set; }

        [JsonProperty("importPermissions")]
        public ImportPermissions ImportPermissions { get; set; }

        [JsonProperty("notificationSettings")]
        public CsvImportNotificationSettings NotificationSettings { get; set; }

        [JsonProperty("nodeProfileSettings")]
        public CsvImportProfileSettings NodeProfileSettings { get; set; }

        [JsonProperty("roleProfileSettings")]
        public CsvImportProfileSettings RoleProfileSettings { get; set; }

        /// <summary>
        /// Defaults to User when the JSON leaves out this key, because the initializer runs before
        /// Newtonsoft fills the properties.
        /// </summary>
        [JsonProperty("createRoleType")]
        public RoleEnum CreateRoleType { get; set; } = RoleEnum.User;
    }

    public class CsvImportProfileSettings
    {
        [JsonProperty("profileId")]
        public int? ProfileId { get; set; }

        [JsonProperty("overwrite")]
        public bool Overwrite { get; set; }

        /// <summary>
        /// Both the keys and the values are ints. Newtonsoft writes the keys as JSON property-name
        /// strings and parses them back to ints on read.
        /// </summary>
        [JsonProperty("profileItemToHeaderMap")]
        public Dictionary<int, int> ProfileItemToHeaderMap { get; set; }
    }

    public class ImportPermissions
    {
        [JsonProperty("view")]
        public bool View { get; set; }

        [JsonProperty("download")]
        public bool Download { get; set; }

        [JsonProperty("write")]
        public bool Write { get; set; }

        /// <summary>
        /// The C# name Delete maps to the short JSON key "del".
        /// </summary>
        [JsonProperty("del")]
        public bool Delete { get; set; }
    }

    public class CsvImportNotificationSettings
    {
        [JsonProperty("uploadNotification")]
        public bool UploadNotification { get; set; }

        [JsonProperty("downloadNotification")]
        public bool DownloadNotification { get; set; }

        [JsonProperty("deleteNotification")]
        public bool DeleteNotification { get; set; }

    }

    // From the server
    public class CsvResponse
    {
        // Line in the CSV file
        [JsonProperty("csvLine")]
        public int CsvLine { get; set; }

        // True if the line resulted in an error
        [JsonProperty("error")]
        public bool Error { get; set; }

        // The error message or success message
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// The success form of the constructor: it sets Error to false explicitly.
        /// </summary>
        public CsvResponse(int line, string msg)
        {
            CsvLine = line;
            Message = msg;
            Error = false;
        }

        /// <summary>
        /// Used when the caller decides whether the line failed, for example (12, "bad email",
        /// true).
        /// </summary>
        public CsvResponse(int line, string msg, bool err)
        {
            CsvLine = line;
            Message = msg;
            Error = err;
        }
    }
}
