/*
 * Reports whether the user is a group manager and lists the integer account IDs where that holds.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class IsGroupManagerResponse
    {
        [JsonProperty("isManager")]
        public bool IsManager { get; set; }

        [JsonProperty("accountsWhereManager")]
        public IEnumerable<int> AccountsWhereManager { get; set; }
    }
}
