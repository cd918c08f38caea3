/*
 * Groups a list of Permission objects under one node ID in a single JSON request body.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class PermissionUpdate
    {
        [JsonProperty("nodeID")]
        public long NodeID { get; set; }

        [JsonProperty("permissions")]
        public List<Permission> Permissions { get; set; }
    }
}
