/*
 * Converts between the custom field entities and a flat object sent as JSON, one object per field
 * for a parent record. CopyFromModel builds it from a field and its saved value, if there is one,
 * listing the field's options with the saved ones marked. CopyFromJson turns an edited object back
 * into a CustomFieldAndValue that carries only the chosen options. Dates travel as DateAsInt,
 * where 0 means no date in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class CustomFieldValueJson
    {
        public CustomFieldValueJson()
        {
            Selections = new List<CustomFieldValueSelectionJson>();
        }

        public bool IsSelected { get; set; }
        public Int64 Id { get; set; }
        public Int64 OrganisationId { get; set; }
        public Int64 ParentType { get; set; }
        public Int64 DataTypeId { get; set; }
        public Int64 ParentId { get; set; }
        public Int64 CustomFieldId { get; set; }
        public string Name { get; set; }
        public bool IsRequired { get; set; }
        public bool IsActive { get; set; }

        public string DisplayValue { get; set; }
        public string Value { get; set; }
        public DateTime? Date { get; set; }

        public Int32 DateAsInt { get; set; }
        public decimal? Number { get; set; }

        public List<CustomFieldValueSelectionJson> Selections { get; set; }

        /// <summary>
        /// model may be null when no value has been saved; field.CustomFieldOptions must be loaded
        /// and non-null, since OrderBy throws on a null source.
        /// </summary>
        public static CustomFieldValueJson CopyFromModel(Int64 parentId, CustomFieldValue model, CustomField field)
        {
            // IsSelected starts as the field's IsMandatory, so a required field with no saved
            // value is still marked selected.
            var result = new CustomFieldValueJson
            {
                CustomFieldId = field.Id,
                Name = field.Name,
                DataTypeId = field.DataTypeId,
                IsActive = field.IsActive,
                IsRequired = field.IsMandatory,
                OrganisationId = field.OrganisationId,
                IsSelected = field.IsMandatory,
                ParentType = field.ParentTypeId,
                ParentId = parentId,
            };

            // Every option starts unselected with Id 0, which CopyFromJson passes on for options
            // that have no saved row.
            result.Selections =
                field.CustomFieldOptions.OrderBy(s => s.Sort).Select(o => new CustomFieldValueSelectionJson { CustomFieldOptionId = o.Id, IsSelected = false, IsActive = o.IsActive, Id = 0, Name = o.Name }).ToList();

            if (model != null)
            {
                result.IsSelected = true;
                result.Id = model.Id;
                if (model.DateValue.HasValue)
                {
                    result.DateAsInt = model.DateValue.Value.DateToInt();
                }

                result.Date = model.DateValue;
                result.DisplayValue = model.Value;
                result.Number = model.NumericValue;
                result.Value = model.Value;

                if (result.Selections != null && model.CustomFieldValueSelections != null)
                {
                    model.CustomFieldValueSelections.ToList().ForEach((CustomFieldValueSelection valueSelection) =>
                    {
                        // Each saved selection marks the option with the same CustomFieldOptionId
                        // and copies the saved row's Id onto it.
                        result.Selections.Where(s => s.CustomFieldOptionId == valueSelection.CustomFieldOptionId)
                            .IfFirstExistsThen(found =>
                        {
                            found.Id = valueSelection.Id;
                            found.IsSelected = true;

                        });
                    });
                }
            }

            // Keeps active options and any selected ones, so an inactive option stays visible only
            // while a saved value uses it; e.g. active A, inactive saved B and inactive unsaved C
            // leave A and B.
            result.Selections = result.Selections.Where(s => s.IsActive || s.IsSelected).ToList();

            return result;
        }

        public static CustomFieldAndValue CopyFromJson(CustomFieldValueJson json)
        {
            DateTime? dateValue = null;
            if (json.DateAsInt != 0)
            {
                dateValue = json.DateAsInt.IntToDate();
            }

            // A null Number becomes 0 because NumericValue is not nullable; the field is a stub
            // holding only its Id.
            var result = new CustomFieldAndValue
            {
                CustomField = new CustomField { Id = json.CustomFieldId },
                CustomFieldValue =
                    new CustomFieldValue()
                    {
                        Id = json.Id,
                        DateValue = dateValue,
                        NumericValue = json.Number ?? 0,
                        Value = json.Value
                    },
                IsSelected = json.IsSelected
            };

            // Only selected options become rows; json.Selections must be non-null, which the
            // constructor ensures unless the list is replaced.
            result.CustomFieldValue.CustomFieldValueSelections =
                json.Selections.Where(s => s.IsSelected).Select(s => new CustomFieldValueSelection
                {
                    Id = s.Id,
                    CustomFieldOptionId = s.CustomFieldOptionId
                }).ToList();

            return result;
        }
    }
}
