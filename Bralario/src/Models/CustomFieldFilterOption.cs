/*
 * Filter option for a custom field, with one slot for each kind of value: text, a number range, a
 * date range, a single option id and a list of option ids. Like DateFilterOption, it also has
 * integer forms for the dates.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System;
using System.Collections.Generic;

namespace Bralario.Models {
    /// <summary>
    /// CustomField Filter Option - added here due to complexity of the mulitple values in the filterData table
    /// </summary>
    public class CustomFieldFilterOption : FilterOption {
        /// <summary>
        /// Both constructors create SelectedMultiSelectIds, so the list starts empty and callers
        /// can add ids without a null check.
        /// </summary>
        public CustomFieldFilterOption() : base() { SelectedMultiSelectIds = new List<long>(); }
        public CustomFieldFilterOption(int entityType, long minimumProductLevel = 400) : base(entityType, minimumProductLevel) {
            FilterType = Constants.FilterTypes.CustomField;
            SelectedMultiSelectIds = new List<long>();
        }
        public long ParentTypeId { get; set; }
        public long SelectedId { get; set; }
        public int SelectedDataTypeId { get; set; }
        public string SelectedTextValue { get; set; }
        public decimal? SelectedNumberValueMin { get; set; }
        public decimal? SelectedNumberValueMax { get; set; }
        public DateTime? SelectedDateValueStart { get; set; }
        public DateTime? SelectedDateValueEnd { get; set; }
        public long? SelectedOptionId { get; set; }
        public List<long> SelectedMultiSelectIds { get; set; }

        public int? StartDateAsInt { get; set; }
        public int? EndDateAsInt { get; set; }

        
        public override bool HasValue {
            get {
                // Needs both a parent type and a selected field, and none of the value slots is
                // consulted, so a field with an empty value still reports a value.
                // OrganisationProjectsCriteria sets ParentTypeId to 1 up front, so there
                // SelectedId alone decides.
                return ParentTypeId!=0 && SelectedId!=0;
            }
        }
    }
}
