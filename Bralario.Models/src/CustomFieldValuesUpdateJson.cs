/*
 * Carries custom field values posted as JSON for one parent and turns each posted entry into a
 * field-and-value model marked as selected. CopyFromJson builds a CustomField holding only its id
 * and the given parent type. It also builds a value with text, number and optional date, plus one
 * selection for each posted option id.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models
{
    public class CustomFieldValuesUpdateJson
    {
        public CustomFieldValuesUpdateJson()
        {
            
        }
        public int ParentTypeId { get; set; }
        public long ParentId { get; set; }
        public List<CustomFieldUpdateJson> CustomFieldValues { get; set; }

        public static CustomFieldAndValue CopyFromJson(CustomFieldUpdateJson json, int parentTypeId)
        {
            DateTime? date = null;
            // A DateValue of 0 means no date and leaves the value's date null; any other int goes
            // through IntToDate.
            if (json.DateValue != 0)
            {
                date = json.DateValue.IntToDate();
            }
            var fieldAndValue = new CustomFieldAndValue()
            {
                CustomField = new CustomField()
                {
                    Id = json.CustomFieldId,
                    ParentTypeId = parentTypeId,
                },
                CustomFieldValue = new CustomFieldValue()
                {
                    
                    NumericValue = json.NumericValue,
                    DateValue = date,
                    Value = json.Value,

                },
                IsSelected = true
            };

            // Without a CustomFieldValueId, the new value keeps whatever Id its type gives by
            // default.
            if (json.CustomFieldValueId.HasValue)
            {
                fieldAndValue.CustomFieldValue.Id = json.CustomFieldValueId.Value;
            }

            // Select throws if CustomFieldOptionIds was set to null; the CustomFieldUpdateJson
            // constructor starts it as an empty list, which yields no selections.
            fieldAndValue.CustomFieldValue.CustomFieldValueSelections = json.CustomFieldOptionIds.Select(s => new CustomFieldValueSelection()
            {
                CustomFieldOptionId = s
            }).ToList();

            

            return fieldAndValue;
        }
    }

    public class CustomFieldUpdateJson
    {
        public CustomFieldUpdateJson()
        {
            this.CustomFieldOptionIds = new List<long>();
        }
        public long CustomFieldId { get; set; }
        public long? CustomFieldValueId { get; set; }
        public string Value { get; set; }
        public int DateValue { get; set; }
        public decimal NumericValue { get; set; }
        public List<long> CustomFieldOptionIds { get; set; }
    }
}
