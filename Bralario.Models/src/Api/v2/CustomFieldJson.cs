/*
 * Moves custom field values between the entity model and an editable API shape. The three-argument
 * CopyFromModel builds the editor view from a field definition and its optional stored value,
 * listing the options and marking the stored ones. CopyFromJson reverses this and keeps only the
 * selected options. The two-argument CopyFromModel gives a read-only view whose DisplayValue is
 * formatted by data type. Dates travel as an integer through DateToInt and IntToDate, with 0
 * meaning no date.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2
{
    public class ExpandCustomFieldValueJson
    {
        public ExpandCustomFieldValueJson()
        {
            Selections = new List<CustomFieldValueSelectionJson>();
        }

        public bool IsSelected { get; set; }

        public long Id { get; set; }

        public long OrganisationId { get; set; }

        public long ParentType { get; set; }

        public long DataTypeId { get; set; }

        public long ParentId { get; set; }

        public long CustomFieldId { get; set; }

        public string Name { get; set; }

        public bool IsRequired { get; set; }

        public bool IsActive { get; set; }

        public string DisplayValue { get; set; }

        public string Value { get; set; }

        public DateTime? Date { get; set; }

        public int DateAsInt { get; set; }

        public decimal Number { get; set; }

        public bool HasLink { get; set; }

        public string LinkUri { get; set; }

        public List<CustomFieldValueSelectionJson> Selections { get; set; }

        /// <summary>
        /// The field definition supplies identity and rules. With no stored value, IsSelected
        /// starts as IsMandatory, so a mandatory field is preselected and an optional one is not.
        /// </summary>
        public static ExpandCustomFieldValueJson CopyFromModel(long parentId, CustomFieldValue model, CustomField field)
        {
            var result = new ExpandCustomFieldValueJson
            {
                CustomFieldId = field.Id,
                Name = field.Name,
                DataTypeId = field.DataTypeId,
                IsActive = field.IsActive,
                IsRequired = field.IsMandatory,
                OrganisationId = field.OrganisationId,
                IsSelected = field.IsMandatory,
                ParentType = field.ParentTypeId,
                ParentId = parentId
            };

            // Every option is listed in Sort order as unselected with Id 0. An Id of 0 later marks
            // an option that has no stored selection row.
            result.Selections = field.CustomFieldOptions.OrderBy(s => s.Sort)
                .Select(o => new CustomFieldValueSelectionJson
                {
                    CustomFieldOptionId = o.Id,
                    IsSelected = false,
                    IsActive = o.IsActive,
                    Id = 0,
                    Name = o.Name
                })
                .ToList();

            // A stored value makes the field selected whatever IsMandatory says, and copies its
            // text, number and packed date.
            if (model != null)
            {
                result.IsSelected = true;
                result.Id = model.Id;
                if (model.DateValue.HasValue)
                {
                    result.DateAsInt = model.DateValue.Value.DateToInt();
                }
                result.DisplayValue = model.Value;
                result.Number = model.NumericValue;
                result.Value = model.Value;

                if (result.Selections != null && model.CustomFieldValueSelections != null)
                {
                    // Each stored selection is matched by option id. The matched option takes the
                    // stored row's Id and is flagged as selected, so CopyFromJson can round-trip
                    // it. A stored selection whose option is not in the definition adds nothing to
                    // the list.
                    model.CustomFieldValueSelections.ToList().ForEach(valueSelection =>
                    {
                        var found = result.Selections.Where(s => s.CustomFieldOptionId == valueSelection.CustomFieldOptionId);
                        found.IfFirstExistsThen(each =>
                        {
                            each.Id = valueSelection.Id;  
                            each.IsSelected = true;
                        });
                    });
                }
            }

            // filter down to custom field selections that are active or already selected
            result.Selections = result.Selections.Where(s => s.IsActive || s.IsSelected).ToList();


            return result;
        }

        /// <summary>
        /// Read-only variant that fills only Name, IsActive, the raw values and DisplayValue. Id,
        /// CustomFieldId and Selections keep their defaults. A data type outside the five handled
        /// cases leaves DisplayValue null.
        /// </summary>
        public static ExpandCustomFieldValueJson CopyFromModel(long parentId, CustomFieldValue model)
        {
            var field = new ExpandCustomFieldValueJson
            {
                Name = model.CustomField.Name,
                IsActive = model.CustomField.IsActive
            };

            field.Value = model.Value;
            field.Date = model.DateValue;
            if (model.DateValue.HasValue)
            {
                field.DateAsInt = model.DateValue.Value.DateToInt();
            }
            field.Number = model.NumericValue;

            switch ((long)model.CustomField.DataTypeId)
            {
                case (long)CustomFieldDataTypes.Text:
                case (long)CustomFieldDataTypes.Option:
                    field.DisplayValue = model.Value;
                    break;

                case (long)CustomFieldDataTypes.Date:
                    if (model.DateValue.HasValue)
                    {
                        field.DisplayValue = model.DateValue.Value.ToLongDateString();
                    }
                    else
                    {
                        field.DisplayValue = "";
                    }
                    break;

                case (long)CustomFieldDataTypes.Number:
                    // The format keeps up to DecimalPlaces digits with no trailing zeros. For
                    // example, with DecimalPlaces 2 the format is "0.##", so 3.5 shows as 3.5 and
                    // 1.234 shows as 1.23.
                    field.DisplayValue = model.NumericValue.ToString("0." + new string('#', model.CustomField.DecimalPlaces));
                    break;

                case (long)CustomFieldDataTypes.Currency:
                    // "C" uses the currency symbol and digit rules of the current thread culture.
                    field.DisplayValue = model.NumericValue.ToString("C");
                    break;
            }

            return field;
        }

        public static CustomFieldAndValue CopyFromJson(ExpandCustomFieldValueJson json)
        {
            DateTime? value = null;
            // A DateAsInt of 0 is read as no date, so DateValue stays null.
            if (json.DateAsInt != 0)
            {
                value = json.DateAsInt.IntToDate();
            }

            var model = new CustomFieldAndValue
            {
                CustomField = new CustomField
                {
                    Id = json.CustomFieldId,
                    ParentTypeId = (int)json.ParentType,
                },
                CustomFieldValue = new CustomFieldValue
                {
                    Id = json.Id,
                    NumericValue = json.Number,
                    DateValue = value,
                    Value = json.Value
                },
                IsSelected = json.IsSelected
            };

            // Only options flagged IsSelected become selection rows, and unselected options are
            // left out. A row with Id 0 is an option that was selected in the editor and has no
            // stored row yet.
            model.CustomFieldValue.CustomFieldValueSelections = json.Selections
                .Where(s => s.IsSelected)
                .Select(s => new CustomFieldValueSelection
                {
                    Id = s.Id,
                    CustomFieldOptionId = s.CustomFieldOptionId
                })
                .ToList();

            return model;
        }
    }

    public class CustomFieldValueSelectionJson
    {
        public long Id { get; set; }
        public long CustomFieldOptionId { get; set;  }
        public bool IsSelected { get; set; }
        public bool IsActive { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Every converted row is reported as both active and selected because it comes from a
        /// stored selection. CustomFieldOption must be loaded, since its Name is read.
        /// </summary>
        public static CustomFieldValueSelectionJson CopyToJson(CustomFieldValueSelection selection)
        {
            return new CustomFieldValueSelectionJson
            {
                Id = selection.Id,
                CustomFieldOptionId = selection.CustomFieldOptionId,
                Name = selection.CustomFieldOption.Name,
                IsActive = true,
                IsSelected = true
            };
        }
    }
}
