/*
 * Import row that names one entity and the custom field values to set on it.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class CustomFieldUpdateRow : ImportRow
    {
        public CustomFieldUpdateRow()
        {
            // Starts with an empty list so rows can be added without a null check.
            CustomFieldAndValue = new List<CustomFieldAndValueRow>();
        }
        public string EntityType { get; set; }
        public string EntityName { get; set; }
        public Int64? EntityId { get; set; }
        public List<CustomFieldAndValueRow> CustomFieldAndValue { get; set; }

    }

    public class CustomFieldAndValueRow
    {
        public long Id { get; set; }
        public string CustomFieldName { get; set; }
        public string Value { get; set; }
    }

}
