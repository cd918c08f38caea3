/*
 * Shapes a shared collection: its owner, the users given access with per-user add and remove
 * rights, and the nodes it holds. Each user and node record also carries a CollectionID that links
 * it back to Collection.Id.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    // collection
    public class Collection
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The owner reuses CollectionUser, so it carries the same add and remove flags as the
        /// other members.
        /// </summary>
        [JsonProperty("owner")]
        public CollectionUser Owner { get; set; }

        [JsonProperty("collectionUsers")]
        public List<CollectionUser> CollectionUsers { get; set; }

        [JsonProperty("collectionNodes")]
        public List<CollectionNode> CollectionNodes { get; set; }
    }

    // collection user
    public class CollectionUser
    {
        [JsonProperty("collectionID")]
        public long CollectionID { get; set; }

        [JsonProperty("userID")]
        public long UserID { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("canAddItems")]
        public bool CanAddItems { get; set; }

        [JsonProperty("canRemoveItems")]
        public bool CanRemoveItems { get; set; }
    }

    // collection node
    public class CollectionNode
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("collectionID")]
        public long CollectionID { get; set; }

        /// <summary>
        /// Held as a string, although every other id in this file is a long.
        /// </summary>
        [JsonProperty("nodeID")]
        public string NodeID { get; set; }

        [JsonProperty("addedByUserID")]
        public long AddedByUserID { get; set; }
    }
}
