/*
 * Filter model for earned-value reports that pairs each selectable id (status type, manager, stage
 * manager, office, billable) with a list of ListItemString options and keeps each option's
 * Selected flag in step with that id. Setting either the id or its list calls the matching update
 * method, so the two can be assigned in either order. Each update parses every option's Value as a
 * long and selects only those equal to the id, treating a null id and an unparsable Value as 0.
 * Getters never return null.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.L10n;
using Bralario.Infrastructure.Models;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class EarnedValuationCriteria : FilterCriteria
    {
        public long ProjectId { get; set; }


        /// <summary>
        /// Starts at 15 rather than null, so an assigned status list is marked against 15 until
        /// another id is set.
        /// </summary>
        private long? _selectedStatusTypeId = 15;

        public long? SelectedStatusTypeId
        {
            get
            {
                return _selectedStatusTypeId;
            }
            set
            {
                _selectedStatusTypeId = value;
                updateSelectedTypeOption();
            }
        }

        private List<Infrastructure.Models.ListItemString> statusTypeOptions = null;

        public List<Infrastructure.Models.ListItemString> StatusTypeOptions
        {
            get
            {
                // When no list was assigned this returns a new empty list on every read, so items
                // added to that result are not kept; a list must go through the setter to be
                // stored.
                return statusTypeOptions ?? new List<ListItemString>();
            }
            set
            {
                // Stores the caller's list itself, not a copy, and rewrites the Selected flag on
                // its items in place.
                statusTypeOptions = value;
                updateSelectedTypeOption();
            }
        }

        private void updateSelectedTypeOption()
        {
            if (statusTypeOptions != null)
            {
                statusTypeOptions.ForEach(o =>
                {
                    long t = 0;
                    // A Value that fails to parse leaves t at 0. For example, Value "abc" is
                    // selected when the id is null or 0, while Value "7" is selected only when the
                    // id is 7.
                    long.TryParse(o.Value, out t);
                    // Every option is assigned, so a previously selected option is cleared when
                    // the id changes.
                    o.Selected = _selectedStatusTypeId.GetValueOrDefault(0) == t;
                });
            }
        }

        private long? _selectedManagerId = null;

        public long? SelectedManagerId
        {
            get
            {
                return _selectedManagerId;
            }
            set
            {
                _selectedManagerId = value;
                updateSelectedManager();
            }
        }

        /// <summary>
        /// Same pairing as the status type: setting the manager id or this list re-marks every
        /// manager option.
        /// </summary>
        private List<Infrastructure.Models.ListItemString> _managerOptions = null;

        public List<Infrastructure.Models.ListItemString> ManagerOptions
        {
            get
            {
                return _managerOptions ?? new List<Infrastructure.Models.ListItemString>();
            }
            set
            {
                _managerOptions = value;
                updateSelectedManager();
            }
        }

        private void updateSelectedManager()
        {
            if (_managerOptions != null)
            {
                _managerOptions.ForEach(o =>
                {
                    long t = 0;
                    long.TryParse(o.Value, out t);
                    o.Selected = _selectedManagerId.GetValueOrDefault(0) == t;
                });
            }
        }

        private long? _selectedStageManagerId = null;

        public long? SelectedStageManagerId
        {
            get
            {
                return _selectedStageManagerId;
            }
            set
            {
                _selectedStageManagerId = value;
                updateSelectedStageManager();
            }
        }

        /// <summary>
        /// Same pairing again, for stage managers, using its own id field.
        /// </summary>
        private List<Infrastructure.Models.ListItemString> _stageManagerOptions = null;

        public List<Infrastructure.Models.ListItemString> StageManagerOptions
        {
            get
            {
                return _stageManagerOptions ?? new List<Infrastructure.Models.ListItemString>();
            }
            set
            {
                _stageManagerOptions = value;
                updateSelectedStageManager();
            }
        }

        private void updateSelectedStageManager()
        {
            if (_stageManagerOptions != null)
            {
                _stageManagerOptions.ForEach(o =>
                {
                    long t = 0;
                    long.TryParse(o.Value, out t);
                    o.Selected = _selectedStageManagerId.GetValueOrDefault(0) == t;
                });
            }
        }

        private long? _officeId = null;

        public long? OfficeId
        {
            get
            {
                return _officeId;
            }
            set
            {
                _officeId = value;
                updateSelectedOffice();
            }
        }

        /// <summary>
        /// Same pairing for offices, keyed on OfficeId.
        /// </summary>
        private List<Infrastructure.Models.ListItemString> _offices = null;

        public List<Infrastructure.Models.ListItemString> Offices
        {
            get
            {
                return _offices ?? new List<Infrastructure.Models.ListItemString>();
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
                    long t = 0;
                    long.TryParse(o.Value, out t);
                    o.Selected = _officeId.GetValueOrDefault(0) == t;
                });
            }
        }

        private long? _selectedBillableId = null;

        public long? SelectedBillableId
        {
            get
            {
                return _selectedBillableId;
            }
            set
            {
                _selectedBillableId = value;
                updateBillableOptions();
            }
        }

        private List<Infrastructure.Models.ListItemString> _billableOptions = null;

        public List<Infrastructure.Models.ListItemString> BillableOptions
        {
            get
            {
                // When no list was assigned, a fresh default of All ("0", selected), Billable
                // ("1") and NonBillable ("2") is built on each read. Because it is never stored,
                // updateBillableOptions does not reach it, and All stays selected whatever
                // SelectedBillableId holds.
                return _billableOptions ?? new List<ListItemString>()
                {
                    new ListItemString()
                    {
                        Value = "0",
                        Text = Strings.All,
                        Selected = true
                    },
                    new ListItemString()
                    {
                        Value = "1",
                        Text = Strings.Billable
                    },
                    new ListItemString()
                    {
                        Value = "2",
                        Text = Strings.NonBillable
                    }
                };
            }
            set
            {
                _billableOptions = value;
                updateBillableOptions();
            }
        }

        /// <summary>
        /// Only an assigned list is re-marked. With Values "0", "1" and "2", a null
        /// SelectedBillableId selects "0".
        /// </summary>
        private void updateBillableOptions()
        {
            if (_billableOptions != null)
            {
                _billableOptions.ForEach(o =>
                {
                    long t = 0;
                    long.TryParse(o.Value, out t);
                    o.Selected = _selectedBillableId.GetValueOrDefault(0) == t;
                });
            }
        }
    }
}
