/*
 * Links one form field, by id and display name, to a profile item.
 */
namespace BelsaVan.Classes
{
    public class FormFillData
    {
        public string FieldId { get; set; }
        public string DisplayName { get; set; }
        public long? ProfileItemId { get; set; }
        public string ProfileItemName { get; set; }
    }
}
