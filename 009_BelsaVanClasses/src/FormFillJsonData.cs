/*
 * A list of form field mappings with an optional profile id.
 */
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    public class FormFillJsonData
    {
        public List<FormFillData> FormData { get; set; }
        public int? ProfileId { get; set; }
    }
}
