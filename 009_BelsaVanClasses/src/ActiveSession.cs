/*
 * Describes one live session: its id, the role id and name it runs under, the client application
 * that opened it and its IP address.
 */
using Newtonsoft.Json;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class ActiveSession
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "roleID")]
        public long RoleID { get; set; }

        [JsonProperty(PropertyName = "roleName")]
        public string RoleName { get; set; }

        [JsonProperty(PropertyName = "clientApplication")]
        public ClientApplication Application { get; set; }

        [JsonProperty(PropertyName = "ipAddress")]
        public string IpAddress { get; set; }
    }
}
