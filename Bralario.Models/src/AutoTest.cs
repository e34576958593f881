/*
 * Converts domain records into flat, property-only objects and back: contact calendars, custom
 * field values with their option selections, numbering rules, staff costs and staff offices.
 * Custom field values take the richest path. The three-argument CopyFromModel builds the full
 * option list from the field definition and overlays the stored value and selections. The
 * two-argument overload formats a display string by data type. CopyFromJson turns an edited object
 * back into a CustomFieldAndValue that carries only the selected options. Each conversion creates
 * a new object and keeps no shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class AutoTestContactCalendarJson
    {
        public long Id { get; set; }
        public long ContactId { get; set; }
        public int Start { get; set; }
        public int End { get; set; }

        public decimal Monday { get; set; }
        public decimal Tuesday { get; set; }
        public decimal Wednesday { get; set; }
        public decimal Thursday { get; set; }
        public decimal Friday { get; set; }
        public decimal Saturday { get; set; }
        public decimal Sunday { get; set; }

        public bool IsCurrent { get; set; }
        public decimal HoursPerWeek { get; set; }

        /// <summary>
        /// Copies every property of the calendar one to one; model must not be null, since each
        /// member is read without a check.
        /// </summary>
        public static AutoTestContactCalendarJson CopyToJson(ContactCalendar model)
        {
            return new AutoTestContactCalendarJson()
            {
                Id = model.Id,
                ContactId = model.ContactId,
                End = model.End,
                Friday = model.Friday,
                HoursPerWeek = model.HoursPerWeek,
                IsCurrent = model.IsCurrent,
                Monday = model.Monday,
                Saturday = model.Saturday,
                Start = model.Start,
                Sunday = model.Sunday,
                Thursday = model.Thursday,
                Tuesday = model.Tuesday,
                Wednesday = model.Wednesday,
            };
        }
    }

    public class AutoTestCustomFieldValueJson
    {
        /// <summary>
        /// Selections starts as an empty list so CopyFromJson can filter it even when no options
        /// were ever added.
        /// </summary>
        public AutoTestCustomFieldValueJson()
        {
            Selections = new List<AutoTestCustomFieldValueSelectionJson>();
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
        /// <summary>
        /// CopyFromJson reads the date back from DateAsInt, and a value of 0 there means no date.
        /// </summary>
        public int DateAsInt { get; set; }
        public decimal Number { get; set; }
        public bool HasLink { get; set; }
        public string LinkUri { get; set; }

        public List<AutoTestCustomFieldValueSelectionJson> Selections { get; set; }


        /// <summary>
        /// Builds the editable form of one field on one parent: the field definition supplies the
        /// name, type and flags, and model supplies the value and chosen options. Model may be null
        /// when the parent has no stored value yet, and then the result keeps Id 0 and is selected
        /// only if the field is mandatory.
        /// </summary>
        public static AutoTestCustomFieldValueJson CopyFromModel(long parentId, CustomFieldValue model, CustomField field)
        {
            var result = new AutoTestCustomFieldValueJson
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
            // Adds one entry per option of the field, ordered by Sort, each starting unselected
            // with Id 0, so options without a stored selection later round-trip as new selections.
            result.Selections =
                (field.CustomFieldOptions.OrderBy(s => s.Sort)
                    .Select(o => new AutoTestCustomFieldValueSelectionJson()
                    {
                        CustomFieldOptionId = o.Id,
                        IsSelected = false,
                        IsActive = o.IsActive,
                        Id = 0,
                        Name = o.Name
                    })).ToList();
            // A stored value always marks the field selected, whether or not it is mandatory; Date
            // itself is left null here and only DateAsInt is filled.
            if (model != null)
            {
                result.IsSelected = true;
                result.Id = model.Id;
                if (model.DateValue != null)
                {
                    result.DateAsInt = model.DateValue.Value.DateToInt();
                }
                // DisplayValue is the raw stored text here, with none of the type-based formatting
                // done by the two-argument overload.
                result.DisplayValue = model.Value;


                result.Number = model.NumericValue;
                result.Value = model.Value;

                if (result.Selections != null && model.CustomFieldValueSelections != null)
                {
                    model.CustomFieldValueSelections.ToList().ForEach(valueSelection =>
                    {
                        // Each stored selection is matched to option entries by
                        // CustomFieldOptionId, and the matches go to IfFirstExistsThen with a
                        // callback that copies the stored selection Id and marks the entry
                        // selected. A stored selection whose option is no longer on the field
                        // matches nothing and is dropped.
                        result.Selections.Where(s => s.CustomFieldOptionId == valueSelection.CustomFieldOptionId).ToList()
                            .IfFirstExistsThen(found =>
                            {
                                found.Id = valueSelection.Id;
                                found.IsSelected = true;
                            });
                    }
                    );
                }
            }

            // remove any that arent selected since they are not active
            result.Selections = result.Selections.Where(s => s.IsActive || s.IsSelected).ToList();

            // After the filter, an inactive option survives only if it was selected: with active
            // option A and inactive option B, a value that chose B returns both, while a value
            // that chose neither returns only A.
            return result;
        }

        /// <summary>
        /// Builds a read-only view of a stored value from its own CustomField, so model and
        /// model.CustomField must both be non-null; Id and CustomFieldId stay 0 and Selections
        /// stays empty.
        /// </summary>
        public static AutoTestCustomFieldValueJson CopyFromModel(long parentId, CustomFieldValue model)
        {
            var result = new AutoTestCustomFieldValueJson()
            {
                Name = model.CustomField.Name,
                IsActive = model.CustomField.IsActive,
            };

            result.Value = model.Value;
            result.Date = model.DateValue;
            if (model.DateValue != null)
            {
                result.DateAsInt = model.DateValue.Value.DateToInt();
            }
            result.Number = model.NumericValue;

            // DisplayValue depends on the data type, and any other type id leaves it null.
            switch (model.CustomField.DataTypeId)
            {
                case CustomFieldDataTypes.Text:
                case CustomFieldDataTypes.Select:
                    result.DisplayValue = model.Value;
                    break;

                case CustomFieldDataTypes.Date:
                    // The long date text follows the current culture, and a missing date gives an
                    // empty string.
                    result.DisplayValue = model.DateValue != null ? model.DateValue.Value.ToLongDateString() : "";
                    break;

                case CustomFieldDataTypes.Decimal:
                    // The format has as many optional digits as DecimalPlaces, which must not be
                    // negative: with 2 places the format is 0.##, so 3.456 shows as 3.46 and 2.50
                    // as 2.5.
                    result.DisplayValue = model.NumericValue.ToString("0." + new string('#', model.CustomField.DecimalPlaces));
                    break;

                case CustomFieldDataTypes.Currency:
                    // The standard C format uses the current culture's currency symbol and decimal
                    // digits.
                    result.DisplayValue = model.NumericValue.ToString("C");
                    break;
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the persistence-side objects from an edited copy: the CustomField carries only
        /// its Id and parent type, and the date comes from DateAsInt alone, so a value set only in
        /// Date is not carried back.
        /// </summary>
        public static CustomFieldAndValue CopyFromJson(AutoTestCustomFieldValueJson json)
        {
            DateTime? dateValue = null;
            // Zero stands for no date, matching the default DateAsInt of a value without one.
            if (json.DateAsInt != 0)
            {
                dateValue = json.DateAsInt.IntToDate();
            }

            var customFieldAndValue = new CustomFieldAndValue()
            {
                CustomField = new CustomField() { Id = json.CustomFieldId, ParentTypeId = (int)json.ParentType },
                CustomFieldValue = new CustomFieldValue() { Id = json.Id, NumericValue = json.Number, DateValue = dateValue, Value = json.Value },
                IsSelected = json.IsSelected,
            };
            // Only selected entries become CustomFieldValueSelection records; entries whose Id is
            // still 0 had no stored selection when the copy was built.
            customFieldAndValue.CustomFieldValue.CustomFieldValueSelections = json.Selections.Where(s => s.IsSelected).Select(s =>
                    new CustomFieldValueSelection()
                    {
                        Id = s.Id,
                        CustomFieldOptionId = s.CustomFieldOptionId,
                    }).ToList();
            return customFieldAndValue;
        }
    }

    public class AutoTestCustomFieldValueSelectionJson
    {
        public long Id { get; set; }
        public long CustomFieldOptionId { get; set; }
        public bool IsSelected { get; set; }
        public bool IsActive { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Marks the copy active and selected whatever the option's own state, and reads the option
        /// name, so selection.CustomFieldOption must be loaded.
        /// </summary>
        public static AutoTestCustomFieldValueSelectionJson CopyToJson(CustomFieldValueSelection selection)
        {
            return new AutoTestCustomFieldValueSelectionJson()
            {
                Id = selection.Id,
                CustomFieldOptionId = selection.CustomFieldOptionId,
                Name = selection.CustomFieldOption.Name,
                IsActive = true,
                IsSelected = true,
            };
        }
    }

    public class AutoTestProjectNumberJson
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public string Preview { get; set; }

        public static AutoTestProjectNumberJson CopyToJson(Numbering model)
        {
            // Name takes the numbering rule's DisplayShort text.
            return new AutoTestProjectNumberJson() {Id = model.Id, Name = model.DisplayShort, IsActive = model.IsActive, Preview = model.Preview};
        }
    }

    public class AutoTestStaffCostJson
    {
        public long Id { get; set; }
        public long ContactId { get; set; }
        public long StaffTypeId { get; set; }
        public string StaffType { get; set; }
        public int Start { get; set; }
        public int End { get; set; }
        public DateTime EffectiveFrom { get; set; }
        public int CalculateBy { get; set; }
        public decimal AnnualPackage { get; set; }
        public decimal AnnualBase { get; set; }
        public decimal CostPerHour { get; set; }
        public decimal AnnualExtras { get; set; }
        public decimal SuperRate { get; set; }
        public decimal SuperTotal { get; set; }
        public decimal InsuranceRate { get; set; }
        public decimal InsuranceTotal { get; set; }
        public decimal AnnualHours { get; set; }
        public decimal Availability { get; set; }
        public decimal Utilisation { get; set; }
        public decimal Cost { get; set; }
        public decimal SetCost { get; set; }
        public decimal OverheadRate { get; set; }
        public decimal OverheadAdjustment { get; set; }
        public decimal ActualCost { get; set; }
        public decimal TargetProfit { get; set; }
        public decimal TargetCharge { get; set; }
        public bool IsCurrent { get; set; }
        public bool IsAustralia { get; set; }
        public bool IsNewZeland { get; set; }
        public bool IsAmerica { get; set; }
        public bool IsUnitedKingdom { get; set; }
        public bool IsLocked { get; set; }

        /// <summary>
        /// Copies the stored cost figures one to one; StaffType falls back to an empty string when
        /// the staff type is not loaded, and the four country flags are not set here, so they stay
        /// false.
        /// </summary>
        public static AutoTestStaffCostJson CopyToJson(StaffCost model)
        {
            return new AutoTestStaffCostJson()
            {
                Id = model.Id,
                ActualCost = model.ActualCost,
                AnnualBase = model.AnnualBase,
                AnnualExtras = model.AnnualExtras,
                AnnualHours = model.AnnualHours,
                AnnualPackage = model.AnnualPackage,
                Availability = model.Availability,
                CalculateBy = model.CalculateBy,
                ContactId = model.ContactId,
                Cost = model.Cost,
                CostPerHour = model.CostPerHour,
                EffectiveFrom = model.EffectiveFrom,
                End = model.End,
                InsuranceRate = model.InsuranceRate,
                InsuranceTotal = model.InsuranceTotal,
                IsCurrent = model.IsCurrent,
                IsLocked = model.IsLocked,
                OverheadAdjustment = model.OverheadAdjustment,
                OverheadRate = model.OverheadRate,
                SetCost = model.SetCost,
                StaffType = model.StaffType != null ? model.StaffType.Name : "",
                StaffTypeId = model.StaffTypeId,
                Start = model.Start,
                SuperRate = model.SuperRate,
                SuperTotal = model.SuperTotal,
                TargetCharge = model.TargetCharge,
                TargetProfit = model.TargetProfit,
                Utilisation = model.Utilisation,
            };
        }
    }

    public class AutoTestStaffOfficeJson
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsSelected { get; set; }
    }
}
