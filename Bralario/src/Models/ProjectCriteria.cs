/*
 * Project list criteria that holds the project search fields and keeps two dropdown lists, status
 * types and disciplines, in step with their chosen ids. For each id/list pair, both setters call
 * the same private update method, so the Selected flags follow whichever was assigned last. The
 * status type starts at 15. IsDefault treats status 15 with no billable option, no manager and no
 * created or updated date as untouched, then defers to the base check. AddFilterOptions adds the
 * active-status and status-tree options and preselects Active; derived criteria call it from their
 * constructors, and ResetFilterOptions rebuilds the list.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models {
    public class ProjectCriteria : FilterCriteria {
		/// <summary>
		/// 15 is the starting status type, and IsDefault compares against the same number, so
		/// changing one means changing the other.
		/// </summary>
		private long? _statusTypeId	= 15;
		private List<ListItemString> typeOptions	= null; // only for ProjectSearch page
        
        private long? _managerId = null;
        private long? _accountManagerId = null;
        private long? _officeId = null;
        private string _prefixId = null;
        private int? _isBillableOption = null;
        

        /// <summary>
        /// Adds no filter options. OrganisationProjectsCriteria calls AddFilterOptions from its own
        /// constructor.
        /// </summary>
        public ProjectCriteria() : base()
        {
            IncludeTemplates = false;
            TemplatesOnly = false;
        }

		/// <summary>
		/// Populate values for the first typeoption in the list
		/// </summary>
		public long? StatusTypeId {
			get { return _statusTypeId; }
			set {
				_statusTypeId = value;
				updateSelectedTypeOption();
			}
		}

		/// <summary>
		/// Given a list of available options in the view, there needs to be control from within the code
		/// of setting the first one as selected in the razor (other ways that are non-time-consuming aren't seemingly available)
		/// 
		/// When the caller sets the TypeOptions, it will ensure they are only set as a single selected (not *all* selected).
		/// </summary>
		public List<ListItemString> TypeOptions {
			// With no list assigned, each read returns a fresh empty list, so adding to it has no
			// lasting effect.
			get {
				return typeOptions ?? new List<ListItemString>();
			}
			set {
				typeOptions = value;
				updateSelectedTypeOption();
			}
		}

		/// <summary>
		/// Set the selected bool based on the set value of StatusTypeId
		/// 
		/// Should be called any time the set value of StatusTypeId changes (either directly, or by the setter of TypeOptions)
		/// </summary>
		private void updateSelectedTypeOption()
		{
			if (typeOptions != null) {
				typeOptions.ForEach(o => {
					var val = 0l;
					long.TryParse(o.Value, out val);
					// A null status id compares as 0, and unparsable values parse to 0. For
					// example, with StatusTypeId 15 and options "15" and "16", only "15" is
					// selected; setting StatusTypeId to null selects an option whose Value is "0"
					// or is not a number.
					var set = ((_statusTypeId ?? 0l) == val);
					o.Selected = set;
				});
			}
		}

        public string Name { get; set; }
        public string ExternalName { get; set; }
        /// <summary>
        /// A plain pass-through: unlike StatusTypeId, setting it updates no list.
        /// </summary>
        public long? ManagerId {
            get { return _managerId; }
            set {
                _managerId = value;
            }
        }

        public long? AccountManagerId {
            get { return _accountManagerId; }
            set {
                _accountManagerId = value;
            }
        }

        public long? OfficeId {
            get { return _officeId; }
            set { _officeId = value; }
        }

        public string PrefixId {
            get { return _prefixId; }
            set {
                _prefixId = value;
            }
        }

        public int? IsBillableOption {
            get { return _isBillableOption; }
            set {
                _isBillableOption = value;
            }
        }

        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }

        public string Tags { get; set; }
        public bool IncludeCustomFields { get; set; }

        public long ProjectId { get; set; }

        public bool ShowCompleted { get; set; }


        public int CommandType { get; set; }

        public IList<long> StageIdExpanded { get; set; }
        public IList<long> StageIdsResourceExpanded { get; set; }
        public IList<long> StageIdsResourceTableView { get; set; }
        public bool IncludeTemplates { get; set; }
        public bool TemplatesOnly { get; set; }
		public bool IncludeDateRange { get; set; }

		public DateTime MinStartDate { get; set; }
		public DateTime MaxEndDate { get; set; }

		public DateTime? ExpectedCloseDate { get; set; }
		public DateTime? MaxExpectedCloseDate { get; set; }
		public string ExpectedCloseDateEqualityOperator { get; set; }
		public string ActionDateEqualityOperator { get; set; }
		public DateTime? ActionDate { get; set; }
		public DateTime? MaxActionDate { get; set; }
		public string FeeEqualityOperator { get; set; }
		public decimal? Fee { get; set; }
		public decimal? MaxFee { get; set; }
		public string RevenueForecastEqualityOperator { get; set; }
		public decimal? RevenueForecast { get; set; }
		public decimal? MaxRevenueForecast { get; set; }
		public long? PrimaryContactId { get; set; }
		public string ProjectNumber { get; set; }

        public override bool IsDefault()
        {
            // Null and 0 are treated alike for the billable option and the manager, so setting
            // either to 0 keeps the criteria default.
            if ((_isBillableOption ?? 0) != 0) return false;
            // A null status type counts as 0, which is not 15, so clearing StatusTypeId makes the
            // criteria non-default.
            if ((_statusTypeId ?? 0l) != 15) return false;
            if ((_managerId ?? 0) != 0) return false;
            if (CreatedDate != null) return false;
            if (UpdatedDate != null) return false;

            // The base FilterCriteria check runs only after every project-specific check has
            // passed.
            return base.IsDefault();
        }
		
		/// <summary>
		/// Disciplines work like the status type pair: setting either the id or the list reruns
		/// updateSelectedDiscipline.
		/// </summary>
		private long? _disciplineId	= null;
		private List<ListItemString> _disciplines	= null;

		public long? DisciplineId
		{
			get { return _disciplineId; }
			set
			{
				_disciplineId = value;
				updateSelectedDiscipline();
			}
		}

		public List<ListItemString> Disciplines
		{
			get { return _disciplines ?? new List<ListItemString>(); }
			set
			{
				_disciplines = value;
				updateSelectedDiscipline();
			}
		}

		private void updateSelectedDiscipline()
		{
			if (_disciplines != null)
			{
				_disciplines.ForEach(o =>
				{
					var val = 0l;
					long.TryParse(o.Value, out val);
					// A null discipline id matches items whose Value is "0" or does not parse.
					var set = ((_disciplineId ?? 0l) == val);
					o.Selected = set;
				});
			}
		}

        virtual protected void AddFilterOptions(bool setDefaultSelectedOptions = true)
        {
            // Requires FilterOptions to be non-null. Calling this again without ResetFilterOptions
            // duplicates both options.
            FilterOptions.Add(new SingleSelectFilterOption(25, 300)); // Project Active Status
            FilterOptions.Add(new TreeSelectFilterOption(9,    300)); // Project Status
            if (setDefaultSelectedOptions) {
                // Takes the first option with entity type 25. In OrganisationProjectsCriteria this
                // is the option added just above, because its own options use other entity types.
                FilterOption projectActiveStatus = FilterOptions.Where(fo => fo.EntityType == 25).FirstOrDefault();
                if (projectActiveStatus != null) {
                    var SingleSelectFilterOption = (SingleSelectFilterOption)projectActiveStatus;
                    // Preselects id 1 with a matching applied tag, so a fresh criteria starts
                    // filtered to active projects.
                    SingleSelectFilterOption.SelectedId = 1;
                    SingleSelectFilterOption.AppliedFilterTags.Add(new AppliedFilterTag { EntityId = 1, EntityType = 25, FilterName = "Active: Active", FilterType = Constants.FilterTypes.SingleSelect });
                }
            }
        }
        public void ResetFilterOptions(bool setDefaultSelectedOptions = true)
        {
            // Replacing the list discards earlier options and their selections. The virtual call
            // lets a derived class restore its own options too.
            FilterOptions = new List<FilterOption>();
            AddFilterOptions(setDefaultSelectedOptions);
        }
    }
}
