/*
 * User record combining ID, user name and session expiry with nested security settings,
 * preferences, a list of email settings and a list of nodes used as custom previewer stamps.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    public class User
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("securitySettings")]
        public UserSecuritySettings SecuritySettings { get; set; }

        [JsonProperty("preferences")]
        public UserPreferences Preferences { get; set; }

        [JsonProperty("emailSettings")]
        public List<EmailSetting> EmailSettings { get; set; }

        [JsonProperty("customPreviewerStamps")]
        public List<Node> CustomPreviewerStamps { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("sessionExpire")]
        public int SessionExpire { get; set; }
    }
}
