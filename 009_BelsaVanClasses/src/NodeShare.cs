/*
 * Request to share nodes by id with a set of roles at one permission, with node triggers, a
 * subject, a message and a flag to create an access link.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class NodeShare
    {
        [JsonProperty("nodeIds")]
        public List<long> NodeIds { get; set; }
        [JsonProperty("roles")]
        public List<Role> Roles { get; set; }
        [JsonProperty("permission")]
        public Permission Permission { get; set; }
        [JsonProperty("NodeTriggers")]
        public List<NodeTrigger> NodeTriggers { get; set; }
        [JsonProperty("subject")]
        public string Subject { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("createAccessLink")]
        public bool CreateAccessLink { get; set; }
    }
}
