/*
 * Holds the filter state for transaction lists, adding to FilterCriteria optional ids, a date
 * window, table-inclusion flags and the options for filter dropdowns. Each option list setter
 * stores the list and marks the entry whose id matches the current filter value, so the matching
 * id must be set before the list is assigned; changing the id later does not re-mark the options.
 * Unset option lists read as a new empty list, so items added to that returned list are not kept.
 * IsDefault treats status, type, stage and staff as unset at their default values and then defers
 * to the base class.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class TransactionsCriteria : FilterCriteria
    {
        /// <summary>
        /// Defaults to including all tables rather than the minimal set and starts the exclusion
        /// and external id lists empty.
        /// </summary>
        public TransactionsCriteria() : base() {
            this.OverrideIsDefault = false;
            this.IncludeAllTables = true; 
            this.IncludeMinimalTables = false;
            this.StaffIdExclusions = new List<long>();
            this.ExternalIds = new List<string>();
        }

        public List<string> ExternalIds { get; set; }
        public bool ForWriteOff { get; set; }

        public bool ForUndoWriteOff { get; set; }

        public bool ForTransfer { get; set; }

        /// <summary>
        /// MinValue and MaxValue leave each end of the window open; DateFromDisplay and
        /// DateToDisplay show an empty string for them.
        /// </summary>
        public DateTime DateFrom { get; set; } = DateTime.MinValue;
        public DateTime DateTo { get; set; } = DateTime.MaxValue;

        public bool DateDescending { get; set; }
        public bool IncludeAllTables { get; set; }
        public bool IncludeMinimalTables { get; set; }
        public long? ProjectId { get; set; }
        public long? StatusId { get; set; }
        public long? ApprovalStatusId { get; set; }
        public long? StageId { get; set; }
        public long? TaskId { get; set; }
        public long? TransactionTypeId { get; set; }
        public long? OfficeId { get; set; }
        public long? RateId { get; set; }
        public long? StaffId { get; set; }
        /// <summary>
        /// A string of status ids, separate from the single StatusId filter.
        /// </summary>
        public string StatusIds { get; set; }

        /// <summary>
        /// Not created by the constructor, so it stays null until assigned.
        /// </summary>
        public IList<long> ReasonCodeIds { get; set; }

        private List<ListItemString> typeOptions = null;
        /// <summary>
        /// Getter gives a new empty list while unset; the setter stores the list and marks the
        /// selected option.
        /// </summary>
        public List<ListItemString> TypeOptions
        {
            get
            {
                return typeOptions ?? new List<ListItemString>();
            }
            set
            {
                typeOptions = value;
                updateSelectedTypeOption();
            }
        }

        public IList<long> StaffIdExclusions { get; set; }

        /// <summary>
        /// Parses each option Value as a long, with unparsable text becoming 0, and marks it when
        /// equal to TransactionTypeId or to 0 when that is null: with TransactionTypeId 5 only
        /// option 5 is marked, with null an option 0 is.
        /// </summary>
        private void updateSelectedTypeOption()
        {
            if (typeOptions != null)
            {
                this.TypeOptions.ForEach(o =>
                {
                    long opId = 0;
                    long.TryParse(o.Value, out opId);
                    o.Selected = this.TransactionTypeId.GetValueOrDefault(0) == opId;
                });
            }
        }

        private List<ListItemString> statusOptions = null;
        public List<ListItemString> StatusOptions
        {
            get
            {
                return statusOptions ?? new List<ListItemString>();
            }
            set
            {
                statusOptions = value;
                updateSelectedStatusOption();
            }
        }
        /// <summary>
        /// An unset StatusId compares as -1, so option 0 is not marked when no status is chosen;
        /// StatusId 0 marks option 0.
        /// </summary>
        private void updateSelectedStatusOption()
        {
            if (statusOptions != null)
            {
                this.StatusOptions.ForEach(o =>
                {
                    long opId = 0;
                    long.TryParse(o.Value, out opId);
                    o.Selected = this.StatusId.GetValueOrDefault(-1) == opId;
                });
            }
        }

        private List<ListItemString> approvalStatusOptions = null;
        public List<ListItemString> ApprovalStatusOptions
        {
            get
            {
                return approvalStatusOptions ?? new List<ListItemString>();
            }
            set
            {
                approvalStatusOptions = value;
                UpdateSelectedApprovalStatusOption();
            }
        }
        /// <summary>
        /// Compares the nullable ApprovalStatusId directly, so when it is null no option is marked.
        /// </summary>
        private void UpdateSelectedApprovalStatusOption()
        {
            if (approvalStatusOptions != null)
            {
                this.ApprovalStatusOptions.ForEach(o =>
                {
                    long opId = 0;
                    long.TryParse(o.Value, out opId);
                    o.Selected = this.ApprovalStatusId == opId;
                });
            }
        }

        /// <summary>
        /// Any set status, type, stage or staff makes the criteria non-default; StatusId counts as
        /// unset only at null or -1, the other three at null or 0.
        /// </summary>
        public override bool IsDefault()
        {
            if (this.StatusId.GetValueOrDefault(-1) !=  -1) return false;
            if (this.TransactionTypeId.GetValueOrDefault(0) != 0) return false;
            if (this.StageId.GetValueOrDefault(0) != 0) return false;
            if (this.StaffId.GetValueOrDefault(0) != 0) return false;
            return base.IsDefault();
        }

        /// <summary>
        /// DateRange and UpdatedDateRange are separate from DateFrom and DateTo, and nothing in
        /// this class copies between them.
        /// </summary>
        public DateRange DateRange { get; set; }
        public string DateFromDisplay
        {
            get
            {
                // DateTime.ToString here uses the current culture's general date and time format.
                if (this.DateFrom != DateTime.MinValue)
                {
                    return this.DateFrom.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string DateToDisplay
        {
            get
            {
                // Same rule as DateFromDisplay, with MaxValue as the open end.
                if (this.DateTo != DateTime.MaxValue)
                {
                    return this.DateTo.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public DateRange UpdatedDateRange { get; set; }
        public long? ExpenseTypeId { get; set; }

        private List<ListItemIdDescription> stages = null;
        public List<ListItemIdDescription> Stages
        {
            get
            {
                return stages ?? new List<ListItemIdDescription>();
            }
            set
            {
                stages = value;
                updateSelectedStage();
            }
        }

        /// <summary>
        /// Uses each item's Id directly and marks the one equal to StageId, with a null StageId
        /// compared as -1.
        /// </summary>
        private void updateSelectedStage()
        {
            if (stages != null)
            {
                this.stages.ForEach(o => 
                {
                    long opId = o.Id;
                    o.Selected = this.StageId.GetValueOrDefault(-1) == opId;
                });
            }
        }

        private List<ListItemIdDescription> staff = null;
        public List<ListItemIdDescription> Staff
        {
            get
            {
                return staff ?? new List<ListItemIdDescription>();
            }
            set
            {
                staff = value;
                updateSelectedStaff();
            }
        }

        /// <summary>
        /// Marks the staff item whose Id equals StaffId, with a null StaffId compared as -1.
        /// </summary>
        private void updateSelectedStaff()
        {
            if (staff != null)
            {
                this.staff.ForEach(o => 
                {
                    long opId = o.Id;
                    o.Selected = this.StaffId.GetValueOrDefault(-1) == opId;
                });
            }
        }

        public string InvoiceType { get; set; }
    }

    /// <summary>
    /// A plain From and To pair with nothing here checking that From comes before To.
    /// </summary>
    public class DateRange
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }

    }
}
