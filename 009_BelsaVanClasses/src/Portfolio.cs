/*
 * Describes a portfolio: a named collection with an owner, member users with add and remove
 * rights, and the nodes it contains. PortfolioUser and PortfolioNode each carry PortfolioID, so an
 * entry still names its portfolio when read outside a Portfolio object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class Portfolio
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Owner is held apart from the PortfolioUsers list; nothing here makes sure the owner also
        /// appears in that list.
        /// </summary>
        [JsonProperty("owner")]
        public PortfolioUser Owner { get; set; }

        [JsonProperty("portfolioUsers")]
        public List<PortfolioUser> PortfolioUsers { get; set; }

        [JsonProperty("portfolioNodes")]
        public List<PortfolioNode> PortfolioNodes { get; set; }
    }

    public class PortfolioUser
    {
        [JsonProperty("portfolioID")]
        public long PortfolioID { get; set; }

        [JsonProperty("userID")]
        public long UserID { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Adding and removing are separate rights, so a user may hold one without the other.
        /// </summary>
        [JsonProperty("canAddItems")]
        public bool CanAddItems { get; set; }

        [JsonProperty("canRemoveItems")]
        public bool CanRemoveItems { get; set; }
    }

    public class PortfolioNode
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("portfolioID")]
        public long PortfolioID { get; set; }

        /// <summary>
        /// NodeID is a string here, while the node IDs in most other request classes of this
        /// namespace are longs; comparing them needs a conversion.
        /// </summary>
        [JsonProperty("nodeID")]
        public string NodeID { get; set; }

        [JsonProperty("addedByUserID")]
        public long AddedByUserID { get; set; }
    }
}
