/*
 * Pairs a custom field with its stored value; CopyFromJson fills it and copies IsSelected from the
 * json.
 */
namespace Bralario.Models
{
    public class CustomFieldAndValue
    {
        public CustomField CustomField { get; set; }
        public CustomFieldValue CustomFieldValue { get; set; }

        public bool IsSelected { get; set; }
    }
}
