using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    /// <summary>
    /// The settings of one account, as GET api/AccountSetting lists them.
    /// </summary>
    public class AccountSettings
    {
        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        [JsonProperty("fileVersionCommentRequired")]
        public bool FileVersionCommentRequired { get; set; }
    }
}
