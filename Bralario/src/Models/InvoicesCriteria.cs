/*
 * Invoice list criteria that builds a default set of invoice filter options and keeps several
 * dropdown lists in step with their chosen ids. For each id/list pair (office, project manager,
 * currency, approver), both setters call the same private update method, so whichever is assigned
 * last, every item's Selected flag matches the current id. AddFilterOptions is virtual and is
 * called by the derived constructors, which then append their own options; ResetFilterOptions
 * rebuilds the list from scratch. IsDefault reports whether the override flag, tags, search,
 * active id and invoice type are all untouched.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models {
    public class InvoicesCriteria : FilterCriteria {

        private string _activeId = "";

        /// <summary>
        /// String codes for the three owing choices.
        /// </summary>
        public static string IS_OWING_ALL   = "0";
        public static string IS_OWING_TRUE  = "1";
        public static string IS_OWING_FALSE = "2";

        /// <summary>
        /// Defaults to "I", which IsDefault treats as the untouched value.
        /// </summary>
        private string _invoiceType				= "I";
		private string _invoiceSubStatus		= null;
		private int?   _isOwingOption			= null;
		private long?  _officeId				= null;
		private List<ListItemString> _offices	        = null;
        private long? __projectManagerId        = null;
        private List<ListItemString> _projectManagers = null;
		private List<ListItemIdDescription> _approver	= null;
		private List<ListItemString> _approvalStatus	= null;
		private long? _currencyId						= null;
		private List<ListItemString> _currencies		= null;

        /// <summary>
        /// Adds no filter options itself. The contact, organisation and project invoice criteria
        /// call AddFilterOptions after this constructor runs.
        /// </summary>
        public InvoicesCriteria() : base()
        {
            HeaderDataOnly = false;

            ExcludeInvoiceContacts = false;
            ExcludeProjectContacts = false;
            ExcludeStages = false;
        }

        public override bool IsDefault()
        {
            // Checks run in order, and any one of them makes the criteria non-default. ActiveId is
            // never null, because its setter turns null into an empty string.
            if (OverrideIsDefault) return false;
            if (!String.IsNullOrEmpty(Tags)) return false;
            if (!String.IsNullOrEmpty(Search)) return false;
            if (!String.IsNullOrEmpty(ActiveId)) return false;
            if (_invoiceType != "I") return false;

            return true;
        }

        virtual protected void AddFilterOptions(bool setDefaultSelectedOptions = true)
        {
            // Needs FilterOptions to be non-null. Calling this again without ResetFilterOptions
            // adds a second copy of every option.
            FilterOptions.Add(new MultiSelectFilterOption(27, 300)); // Invoice Types
            if (setDefaultSelectedOptions) {
                // Workaround for generic Razor to have default filter selected
                FilterOption invoiceType = FilterOptions.Where(fo => fo.EntityType == 27).FirstOrDefault();
                if (invoiceType != null) {
                    var MultiSelectFilterOption = (MultiSelectFilterOption)invoiceType;
                    // Preselects id 1 and adds its applied tag, so a fresh criteria starts
                    // filtered to invoice type 1.
                    MultiSelectFilterOption.SelectedIds = new List<long>() { 1 };
                    MultiSelectFilterOption.AppliedFilterTags.Add(new AppliedFilterTag { EntityId = 1, EntityType = 27, FilterName = "Invoice Type: Invoice", FilterType = Constants.FilterTypes.MultiSelect });
                }
            }
            FilterOptions.Add(new MultiSelectFilterOption(28, 300)); // Is Owing Options
            FilterOptions.Add(new MultiSelectFilterOption(29, 300)); // Project
            FilterOptions.Add(new MultiSelectFilterOption(30, 500)); // Client
            FilterOptions.Add(new MultiSelectFilterOption(31, 500)); // Assigned to
            FilterOptions.Add(new MultiSelectFilterOption(32, 300)); // Office
            FilterOptions.Add(new DateFilterOption       (34, 300)); // Date Written Off
            FilterOptions.Add(new ValueFilterOption      (35, 300)); // Invoice Debt
        }

        public bool HeaderDataOnly { get; set; }
        public long? OrganisationId { get; set; }
        public long? ProjectId { get; set; }
        public long? ContactId { get; set; }
        public long? AttentionId { get; set; }
        public long? InvoiceId { get; set; }
        public string ContactEmail { get; set; }

        public DateTime? CreatedDateFrom { get; set; }
        public DateTime? CreatedDateTo { get; set; }
        public DateTime? UpdatedDateFrom { get; set; }
        public DateTime? UpdatedDateTo { get; set; }

		public bool ExcludeStages { get; set; }
        public bool ExcludeInvoiceContacts { get; set; }
        public bool ExcludeProjectContacts { get; set; }

        public string ActiveId {
            get { return _activeId; }
            // Null becomes an empty string, so the emptiness check in IsDefault covers both cases.
            set { _activeId = (value == null) ? "" : value; }
        }

		public string InvoiceType {
			get { return _invoiceType; }
			set { _invoiceType = value; }
		}

		public string InvoiceSubStatus {
			get { return _invoiceSubStatus; }
			set { _invoiceSubStatus = value; }
		}

		public int? IsOwingOption {
			get { return _isOwingOption; }
			set { _isOwingOption = value; }
		}

		public long? OfficeId {
			get { return _officeId; }
			set {
				_officeId = value;
				// Recomputes Selected across the current office list, so the flags follow the new
				// id.
				updateSelectedOffice();
			}
		}

		public List<ListItemString> Offices {
			// When no list has been assigned, the getter returns a new empty list on each read, so
			// items added to it are lost.
			get { return _offices ?? new List<ListItemString>(); }
			set {
				_offices = value;
				updateSelectedOffice();
			}
		}


		public long? ProjectManagerId {
			get { return __projectManagerId; }
			set {
				__projectManagerId = value;
				updateSelectedProjectManager();
			}
		}

		public List<ListItemString> ProjectManagers {
			get { return _projectManagers ?? new List<ListItemString>(); }
			set {
				_projectManagers = value;
				updateSelectedProjectManager();
			}
		}

		public long? ApproverId { get; set; }
		public string ApprovalStatusIds { get; set; }
		public long? ApprovalStatusId { get; set; }
		public string ApproverIds { get; set; }

		public List<ListItemIdDescription> Approvers
		{
			get { return _approver ?? new List<ListItemIdDescription>(); }
			set
			{
				_approver = value;
				updateSelected_Approver();
			}
		}

		private void updateSelected_Approver()
		{
			if (_approver != null)
			{
				_approver.ForEach(p =>
				{
					var id = p.Id;
					// A null ApproverId becomes -1, so when no approver is chosen, no item with a
					// real id is selected. The office, project manager and currency lists compare
					// against 0 instead.
					bool set = (ApproverId ?? -1) == id;
					p.Selected = set;
				});
			}
		}

		private void updateApprovalStatus()
		{
			if (_approvalStatus != null)
			{
				_approvalStatus.ForEach(p =>
				{
					var val = 0l;
					// A value that does not parse leaves val at 0.
					long.TryParse(p.Value, out val);
					p.Selected = (ApprovalStatusId ?? -1l) == val;
				});
			}
		}


		public long? CurrencyId {
			get { return _currencyId; }
			set {
				_currencyId = value;
				updateSelectedCurrency();
			}
		}

		public List<ListItemString> Currencies {
			get { return _currencies ?? new List<ListItemString>(); }
			set {
				_currencies = value;
				updateSelectedCurrency();
			}
		}

		private void updateSelectedOffice() {
			if (_offices != null) {
				_offices.ForEach(o => {
					var val = 0l;
					// An unparsable value parses to 0, and a null office id also compares as 0. So
					// when no office is chosen, any item whose Value is "0" or "" is marked
					// selected.
					long.TryParse(o.Value, out val);
					var set = (_officeId ?? 0l) == val;
					o.Selected = set;
				});
			}
		}
		private void updateSelectedProjectManager()
		{
			if (_projectManagers != null)
			{
				_projectManagers.ForEach(p =>
				{

					var val = 0l;
					long.TryParse(p.Value, out val);
					// Same rule as the office list: a null manager id selects items whose Value is
					// "0" or does not parse.
					var set = (__projectManagerId ?? 0l) == val;
					p.Selected = set;
				});
			}
		}



		private void updateSelectedCurrency() {
			if (_currencies != null) {
				_currencies.ForEach(c => {
					var val = 0l;
					long.TryParse(c.Value, out val);
					// Same rule again: a null currency id selects items whose Value is "0" or does
					// not parse.
					var set = (_currencyId ?? 0l) == val;
					c.Selected = set;
				});
			}
		}

        public void ResetFilterOptions(bool setDefaultSelectedOptions = true)
        {
            // The new list drops the previous options and any selections in them before the
            // defaults are rebuilt. Because the call is virtual, derived criteria also get their
            // extra options back.
            FilterOptions = new List<FilterOption>();
            AddFilterOptions(setDefaultSelectedOptions);
        }
    }
}
