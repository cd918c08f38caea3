/*
 * Summarizes one node's state within an account as a flat JSON model. Counts cover comments,
 * permissions and file versions. Flags cover other guests, a password, a profile, notifications,
 * template and workflow automation, and time triggers. No member computes anything.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class NodeStatus
    {
        [JsonProperty("nodeId")]
        public long NodeId { get; set; }

        [JsonProperty("accountId")]
        public long AccountId { get; set; }

        [JsonProperty("itemCommentCount")]
        public int ItemCommentCount { get; set; }

        [JsonProperty("permissionCount")]
        public int PermissionCount { get; set; }

        /// <summary>
        /// A yes-or-no flag about other guests, not a count.
        /// </summary>
        [JsonProperty("otherGuestsOnNode")]
        public bool OtherGuestsOnNode { get; set; }

        [JsonProperty("fileVersionCount")]
        public int FileVersionCount { get; set; }

        [JsonProperty("hasPassword")]
        public bool HasPassword { get; set; }

        [JsonProperty("hasProfile")]
        public bool HasProfile { get; set; }

        [JsonProperty("hasNotifications")]
        public bool HasNotifications { get; set; }

        [JsonProperty("hasTemplateAutomation")]
        public bool HasTemplateAutomation { get; set; }

        [JsonProperty("hasWorkflowAutomation")]
        public bool HasWorkflowAutomation { get; set; }

        [JsonProperty("hasTimeTriggers")]
        public bool HasTimeTriggers { get; set; }
    }
}
