/*
 * Filter state for a leave list, built on FilterCriteria, with the option lists a form shows and
 * the current selections. When no staff or status list has been set, reading it builds a fixed
 * default list. Setting a selected leave type or detail id, or setting the matching option list,
 * re-marks the Selected flag on every option, so the two can be assigned in either order and still
 * agree.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class LeaveCriteria : FilterCriteria
    {
        /// <summary>
        /// The type and detail lists start as null, and their getters substitute a fresh empty
        /// list.
        /// </summary>
        private List<ListItemString> _typeOptions = null;
        private List<ListItemString> _detailOptions = null;
        private List<ListItemString> _staffOptions;
        private List<ListItemString> _statusOptions;
        private long? _selectedStatusOptionId;
        private long? _selectdLeaveTypeOptionId;
        private long? _selectedLeaveDetailOptionId;

        public LeaveCriteria()
        {
        }

        public List<ListItemString> StaffOptions
        {
            get
            {
                // A stored list wins; otherwise a new default list is built on every read and is
                // not saved back, so changes made to that default are lost on the next read.
                var staffOptions = _staffOptions;
                if (staffOptions == null)
                {
                    staffOptions = new List<ListItemString>();
                    // For a leave admin the first entry is the "All" item with value "1"; for
                    // anyone else the first slot holds null, and the list still has three entries.
                    staffOptions.Add(IsLeaveAdmin ? new ListItemString() { Value = "1", Text = L10n.Strings.All } : null);
                    staffOptions.Add(new ListItemString() { Value = "2", Text = L10n.Strings.Me });
                    staffOptions.Add(new ListItemString() { Value = "3", Text = L10n.Strings.MyStaffAndI });
                }
                return staffOptions;
            }
            set
            {
                _staffOptions = value;
            }
        }
        public long? SelectedStaffOptionId { get; set; }

        public List<ListItemString> StatusOptions
        {
            get
            {
                // As with staff options, the default list is rebuilt on each read until a list is
                // set. The value "-1" marks All, and the status codes skip 3.
                var statusOptions = _statusOptions;
                if (statusOptions == null)
                {
                    statusOptions = new List<ListItemString>();
                    statusOptions.Add(new ListItemString() { Value = "-1", Text = L10n.Strings.All });
                    statusOptions.Add(new ListItemString() { Value = "1", Text = L10n.Strings.Approved });
                    statusOptions.Add(new ListItemString() { Value = "2", Text = L10n.Strings.Cancelled });
                    statusOptions.Add(new ListItemString() { Value = "4", Text = L10n.Strings.Declined });
                    statusOptions.Add(new ListItemString() { Value = "5", Text = L10n.Strings.Requested });
                    statusOptions.Add(new ListItemString() { Value = "6", Text = L10n.Strings.AllOpen });
                }
                return statusOptions;
            }
            set
            {
                _statusOptions = value;
            }
        }

        public long ContactId { get; set; }
        public long CurrentUserId { get; set; }
        public long OrganisationId { get; set; }
        public bool IsLeaveAdmin { get; set; }
        public bool HasDirectReports { get; set; }
        public bool? IsViewMyOwnLeave { get; set; }
        public bool AvailabilityApprovals { get; set; }
        public bool HasHRAddon { get; set; }


        /// <summary>
        /// A plain wrapper over its backing field; unlike the leave type and detail ids, setting it
        /// updates no option flags.
        /// </summary>
        public long? SelectedStatusOptionId
        {
            get { return _selectedStatusOptionId; }
            set { _selectedStatusOptionId = value; }
        }

        public long? SelectedLeaveTypeId
        {
            get { return _selectdLeaveTypeOptionId; }
            set
            {
                _selectdLeaveTypeOptionId = value;
                // Re-marks the type options so the Selected flags follow the new id.
                updateSelectedLeaveTypeOption();
            }
        }

        public List<ListItemString> TypeOptions
        {
            get
            {
                // When no list has been set this returns a new empty list each time, so items
                // added to it are not kept.
                return _typeOptions == null ? new List<ListItemString>() : _typeOptions;
            }
            set
            {
                _typeOptions = value;
                // Marks the new list against the id already chosen, which covers the id being set
                // before the list.
                updateSelectedLeaveTypeOption();
            }
        }

        /// <summary>
        /// Each option's Value is parsed as a long; a value that fails to parse counts as 0. A null
        /// selected id also counts as 0. Example: with id 5 and values "3", "5" and "x", only "5"
        /// is selected; with a null id, "x" (read as 0) would be selected. Does nothing while no
        /// list has been set.
        /// </summary>
        private void updateSelectedLeaveTypeOption()
        {
            if (_typeOptions != null)
            {
                _typeOptions.ForEach(o =>
                {
                    long lo = 0;
                    long.TryParse(o.Value, out lo);
                    o.Selected = ((_selectdLeaveTypeOptionId ?? 0) == lo);
                });
            }
        }

        public long? SelectedLeaveDetailId
        {
            get { return _selectedLeaveDetailOptionId; }
            set
            {
                _selectedLeaveDetailOptionId = value;
                updateSelectedLeaveDetailOption();
            }
        }

        public List<ListItemString> DetailOptions
        {
            get
            {
                return _detailOptions == null ? new List<ListItemString>() : _detailOptions;
            }
            set
            {
                _detailOptions = value;
                updateSelectedLeaveDetailOption();
            }
        }

        /// <summary>
        /// Same marking as for the type options, using the detail id: an unparsable Value and a
        /// null id both count as 0, so they match each other.
        /// </summary>
        private void updateSelectedLeaveDetailOption()
        {
            if (_detailOptions != null)
            {
                _detailOptions.ForEach(o =>
                {
                    long lo = 0;
                    long.TryParse(o.Value, out lo);
                    o.Selected = ((_selectedLeaveDetailOptionId ?? 0) == lo);
                });
            }
        }

        /// <summary>
        /// Each date is held twice, as an int and as a nullable DateTime; nothing here keeps the
        /// two in step.
        /// </summary>
        public int StartDateAsInt { get; set; }
        public DateTime? StartDate { get; set; }

        public int EndDateAsInt { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
