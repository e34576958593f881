/*
 * Holds the filter settings for a project list, including status type, manager, office and
 * billable choices, and keeps each dropdown's Selected flags in step with its value. Each paired
 * setter calls the matching update routine, so a value and its option list can be assigned in
 * either order and still agree. Options are matched by parsing their string values as numbers, and
 * unparsable values count as 0. IsDefault compares the filters against the starting state,
 * including the status type of 15 set in the constructor, and then defers to the base check.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.L10n;

namespace Bralario.Models
{
    public class ProjectCriteria : Bralario.Infrastructure.Concrete.FilterCriteria
    {
        private long? _statusTypeId;
        private List<ListItemString> typeOptions;
        private long? _managerId;
        private List<ListItemString> _managers;
        private long? _officeId;
        private List<ListItemString> _offices;
        private int? _isBillableOption;

        public ProjectCriteria() : base()
        {
            // Set through the field, not the property, because no type options exist yet to
            // update; IsDefault treats this same value as the unfiltered state.
            _statusTypeId = 15;
            ActiveOptions = new List<ListItemString>() {
                new ListItemString { Value="2", Text = Strings.All },
                new ListItemString { Value="1", Text = Strings.Active, Selected = true },
                new ListItemString { Value="0", Text = Strings.Archived },
            };

            ActiveList = new List<ListItemIdDescription>() {
                new ListItemIdDescription( 2, Strings.All ),
                new ListItemIdDescription( 1, Strings.Active ) { Selected = true },
                new ListItemIdDescription( 0, Strings.Archived ),
            };

            // All starts selected, which agrees with the null _isBillableOption that the
            // constructor leaves in place.
            IsBillableOptions = new List<ListItemString>() {
                new ListItemString { Value="", Text = Strings.All, Selected = true },
                new ListItemString { Value="1", Text = Strings.Billable },
                new ListItemString { Value="2", Text = Strings.NonBillable },
            };
            
            IncludeTemplates = false;
        }

        public long? StatusTypeId {
            get { return _statusTypeId; }
            set {
                // Changing the status type re-marks every type option at once, so only the options
                // whose parsed value equals the new id stay selected.
                _statusTypeId = value;
                updateSelectedTypeOption();
            }
        }

        public List<ListItemString> TypeOptions {
            get {
                return typeOptions ?? new List<ListItemString>();
            }
            set {
                typeOptions = value;
                updateSelectedTypeOption();
            }
        }

        private void updateSelectedTypeOption() {
            if (typeOptions != null) {
                typeOptions.ForEach(o => {
                    long o_long = 0;
                    // Example: with StatusTypeId 15, only an option whose value parses to 15 is
                    // selected; with it null, options valued "0", empty or non-numeric are
                    // selected instead.
                    long.TryParse(o.Value, out o_long);
                    o.Selected = _statusTypeId.GetValueOrDefault(0) == o_long;
                });
            }
        }

        public string Name { get; set; }
        public string ExternalName { get; set; }

        public long? ManagerId
        {
            get { return _managerId; }
            set
            {
                _managerId = value;
                updateSelectedManager();
            }
        }

        public List<ListItemString> Managers
        {
            get
            {
                // While no manager list is assigned, each get returns a fresh empty list and
                // updateSelectedManager does nothing; assigning a list later applies the stored
                // ManagerId to it.
                return _managers ?? new List<ListItemString>();
            }
            set
            {
                _managers = value;
                updateSelectedManager();
            }
        }

        private void updateSelectedManager()
        {
            if (_managers != null)
            {
                _managers.ForEach(o =>
                {
                    long o_long = 0;
                    long.TryParse(o.Value, out o_long);
                    o.Selected = _managerId.GetValueOrDefault(0) == o_long;
                });
            }
        }

        public long? OfficeId
        {
            get { return _officeId; }
            set
            {
                _officeId = value;
                updateSelectedOffice();
            }
        }

        public List<ListItemString> Offices
        {
            get
            {
                return _offices ?? new List<ListItemString>();
            }
            set
            {
                _offices = value;
                updateSelectedOffice();
            }
        }

        private void updateSelectedOffice()
        {
            if (_offices != null)
            {
                _offices.ForEach(o =>
                {
                    long o_long = 0;
                    long.TryParse(o.Value, out o_long);
                    o.Selected = _officeId.GetValueOrDefault(0) == o_long;
                });
            }
        }

        public int? IsBillableOption
        {
            get { return _isBillableOption; }
            set
            {
                _isBillableOption = value;
                
                // IsBillableOptions is assigned in the constructor, so this setter can run right
                // after construction.
                IsBillableOptions.ForEach(o =>
                {
                    // TryParse writes 0 on failure, so the "All" option with an empty value parses
                    // to 0. A null option therefore maps to 0 and selects All.
                    int o_int = 1;
                    int.TryParse(o.Value, out o_int);
                    // Example: IsBillableOption 2 selects only the NonBillable option, and 1
                    // selects only Billable.
                    o.Selected = _isBillableOption.GetValueOrDefault(0) == o_int;
                });
            }
        }


        public List<ListItemString> IsBillableOptions { get; set; }

        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }

        public bool IncludeCustomFields { get; set; }

        public long ProjectId { get; set; }

        public bool ShowCompleted { get; set; }
        public int CommandType { get; set; }

        public List<long> StageIdExpanded { get; set; }
        public List<long> StageIdsResourceExpanded { get; set; }
        public List<long> StageIdsResourceTableView { get; set; }

        public bool IncludeTemplates { get; set; }
        public bool IncludeDateRange { get; set; }
        public DateTime MinStartDate { get; set; }
        public DateTime MaxEndDate { get; set; }
        
        /// <summary>
        /// This function returns true if the criteria is unset and should return all records
        /// </summary>
        /// <returns>True if no criteria are checked</returns>
        public override bool IsDefault()
        {
            // A null status type counts as 0, which differs from 15, so clearing StatusTypeId
            // makes the criteria non-default.
            if (_isBillableOption.GetValueOrDefault(0) != 0) return false;
            if (_statusTypeId.GetValueOrDefault(0) != 15) return false;
            // Office, name and date range fields are not tested here; after these checks only the
            // base check can still return false.
            if (_managerId.GetValueOrDefault(0) != 0) return false;
            if (CreatedDate != null) return false;
            if (UpdatedDate != null) return false;
            return base.IsDefault();
        }

    }
}
