/*
 * JSON shape of one field option; Id is 0 until a saved selection exists.
 */
namespace Bralario.Models
{
    public class CustomFieldValueSelectionJson
    {

        public long Id { get; set; }
        public long CustomFieldOptionId { get; set; }
        public bool IsSelected { get; set; }
        public bool IsActive { get; set; }
        public string Name { get; set; }
    }
}
