/*
 * Reply holding the last LDAP sync time, or null if unset.
 */
using Newtonsoft.Json;
using System;

namespace BelsaVan.Classes
{
    public class LdapLastSyncTimeResponse
    {
        [JsonProperty("lastSyncTime")]
        public DateTime? LastSyncTime { get; set; }
    }
}
