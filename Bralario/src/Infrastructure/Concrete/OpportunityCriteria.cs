/*
 * Holds the filter choices for an opportunity list and keeps each dropdown's Selected flags
 * matched to the chosen id. Each id property and its option list share one update method, called
 * from both setters, so they can be assigned in either order: whichever comes second marks the
 * matching items. The constructor fills the active-state choices with Active preselected, and
 * IsDefault reports whether the manager or date filters differ from their defaults before
 * deferring to the base check. CustomFieldCriteria carries one custom-field condition, where the
 * data type decides which value property applies.
 */
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Infrastructure.Concrete
{
    public class OpportunityCriteria : FilterCriteria
    {
        /// <summary>
        /// Both lists hold the same three choices, 2, 1 and 0, once with string values and once
        /// with numeric ids; only Active starts selected in each.
        /// </summary>
        public OpportunityCriteria()
        {
            ActiveOptions = new List<ListItemString> {
                new ListItemString { Value = "2", Text = Strings.All },
                new ListItemString { Value = "1", Text = Strings.Active, Selected = true },
                new ListItemString { Value = "0", Text = Strings.Archived },
            };

            ActiveList = new List<ListItemIdDescription> {
                new ListItemIdDescription( 2, Strings.All ),
                new ListItemIdDescription( 1, Strings.Active ) { Selected = true },
                new ListItemIdDescription( 0, Strings.Archived )
            };
        }

        public string Name { get; set; }
        public string ExternalName { get; set; }

        private long? _managerId = null;
        public long? ManagerId {
            get { return _managerId; }
            set {
                _managerId = value;
                // Setting the id before any list is assigned marks nothing; the list setter
                // applies the id later.
                updateSelectedManager(); }
        }

        private List<ListItemString> _managers = null;
        public List<ListItemString> Managers {
            // A null list reads as a new empty list each time, so items added through this getter
            // are lost; a list has to be assigned through the setter to be kept and marked.
            get { return _managers ?? new List<ListItemString>(); }
            set {
                _managers = value;
                updateSelectedManager();
            }
        }

        /// <summary>
        /// An item is selected when its Value parses to the chosen id; a null id counts as 0, and
        /// so does a Value that fails to parse. Example: with ManagerId null, items with Value "0"
        /// or "" are selected and "12" is not; with ManagerId 12, only "12" is, and duplicates of
        /// it would all be selected.
        /// </summary>
        private void updateSelectedManager() {
            if (_managers != null) {
                _managers.ForEach(o => {
                    long x = 0; long.TryParse(o.Value, out x);
                    o.Selected = _managerId.GetValueOrDefault(0) == x;
                });
            }
        }

        private long? _accountManagerId = null;
        public long? AccountManagerId {
            get { return _accountManagerId; }
            set {
                _accountManagerId = value;
                updateSelectedAccountManager();
            }
        }

        private List<ListItemString> _accountManagers = null;
        public List<ListItemString> AccountManagers {
            get { return _accountManagers ?? new List<ListItemString>(); }
            set {
                _accountManagers = value;
                updateSelectedAccountManager();
            }
        }

        /// <summary>
        /// Same matching rule as the manager list, applied to the account manager list and id.
        /// </summary>
        private void updateSelectedAccountManager() {
            if (_accountManagers != null) {
                _accountManagers.ForEach(o => {
                    long x = 0; long.TryParse(o.Value, out x);
                    o.Selected = _accountManagerId.GetValueOrDefault(0) == x;
                });
            }
        }

        private long? _officeId = null;
        public long? OfficeId {
            get { return _officeId; }
            set
            {
                _officeId = value;
                updateSelectedOffice();
            }
        }

        private List<ListItemString> _offices = null;
        public List<ListItemString> Offices {
            get { return _offices ?? new List<ListItemString>(); }
            set
            {
                _offices = value;
                updateSelectedOffice();
            }
        }

        /// <summary>
        /// Same matching rule, for offices: a null OfficeId selects items whose Value is 0 or
        /// unparsable.
        /// </summary>
        private void updateSelectedOffice()
        {
            if (_offices != null)
            {
                _offices.ForEach(o => {
                    long x = 0; long.TryParse(o.Value, out x);
                    o.Selected = _officeId.GetValueOrDefault(0) == x;
                });
            }
        }

        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }

        public bool IncludeCustomFields { get; set; }

        public long ProjectId { get; set; }

        public bool ShowCompleted { get; set; }

        public int CommandType { get; set; }

        public bool IncludeDateRange { get; set; }

        public DateTime MinStartDate { get; set; }
        public DateTime MaxEndDate { get; set; }

        public override bool IsDefault()
        {
            // A manager id of 0 counts as unset, the same as null.
            if (_managerId.GetValueOrDefault(0) != 0) return false;
            if (CreatedDate.HasValue) return false;
            if (UpdatedDate.HasValue) return false;
            // Of this class's own filters, only the manager id and the two dates are checked
            // above; all others are left to the base check.
            return base.IsDefault();
        }

        
        public int? ActionDateAsInt { get; set; }
        public int? MaxActionDateAsInt { get; set; }
        public string ActionDateEqualityOperator { get; set; }
        public int? ExpectedCloseDateAsInt { get; set; }
        public int? MaxExpectedCloseDateAsInt { get; set; }
        public string ExpectedCloseDateEqualityOperator { get; set; }
        public decimal? Fee { get; set; }
        public decimal? MaxFee { get; set; }
        public string FeeEqualityOperator { get; set; }

        public bool FromKanban { get; set; }

        public decimal Target { get; set; }

        private long? _disciplineId = null;
        public long? DisciplineId
        {
            get { return _disciplineId; }
            set
            {
                _disciplineId = value;
                updateSelectedDiscipline();
            }
        }

        private List<ListItemString> _disciplines = null;
        public List<ListItemString> Disciplines
        {
            get { return _disciplines ?? new List<ListItemString>(); }
            set
            {
                _disciplines = value;
                updateSelectedDiscipline();
            }
        }

        /// <summary>
        /// Same matching rule, for disciplines; like the other lists, assigning a list with no id
        /// set selects its 0 or unparsable items.
        /// </summary>
        private void updateSelectedDiscipline()
        {
            if (_disciplines != null)
            {
                _disciplines.ForEach(o => {
                    long x = 0; long.TryParse(o.Value, out x);
                    o.Selected = _disciplineId.GetValueOrDefault(0) == x;
                });
            }
        }
    }

    /// <summary>
    /// Data holder with no logic: which value and max-value properties are read depends on
    /// CustomFieldDataTypeId and EqualityOperator, as noted on each property.
    /// </summary>
    public class CustomFieldCriteria
    {
        public long CustomFieldFilterId { get; set; }

        public int CustomFieldDataTypeId { get; set; }

        // DataType 1 = Number
        public decimal CustomFieldNumberValue { get; set; }

        // DataType 2 = Text
        public string CustomFieldTextValue { get; set; }

        // DataType 3 = Date
        public DateTime CustomFieldDateValue { get; set; }

        // DataType 4 = Select
        public long CustomFieldOptionId { get; set; }

        // DataType 5 = MultiSelect
        public string CustomFieldMultiSelections { get; set; }

        // Possible Values : 
        // =
        // <>
        // >
        // >=
        // <
        // <=
        // BETWEEN
        public string EqualityOperator { get; set; }

        // Applicable only if operator is BETWEEN
        public decimal MaxCustomFieldNumberValue { get; set; }
        public string MaxCustomFieldTextValue { get; set; }
        public DateTime MaxCustomFieldDateValue { get; set; }
    }
}
