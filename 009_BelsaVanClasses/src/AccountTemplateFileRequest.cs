/*
 * Request body naming a template identifier, an output filename and lists of ids from cabinets,
 * groups, template libraries, profiles and SalesForce mappings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    public class AccountTemplateFileRequest
    {
        [JsonProperty(PropertyName = "identifier")]
        public string Identifier { get; set; }

        /// <summary>
        /// None of these lists is initialized, so an omitted key leaves the property null rather
        /// than empty.
        /// </summary>
        [JsonProperty(PropertyName = "cabinetIds")]
        public List<long> CabinetIds { get; set; }
        
      [JsonProperty(PropertyName = "groupIds")]
        public List<long> GroupIds { get; set; }

      [JsonProperty(PropertyName = "templateLibraryIds")]
      public List<long> TemplateLibraryIds { get; set;  }

      /// <summary>
      /// Profile ids are int while every other id list is long, so a JSON value above
      /// Int32.MaxValue fails to deserialize here.
      /// </summary>
      [JsonProperty(PropertyName = "profileIds")]
      public List<int> ProfileIds { get; set; }

      [JsonProperty(PropertyName = "salesforceMappingIds")]
      public List<long> SalesForceMappingIds { get; set; }

      [JsonProperty(PropertyName = "filename")]
      public string Filename { get; set; }
    }
}
