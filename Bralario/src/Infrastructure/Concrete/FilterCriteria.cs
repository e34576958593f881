/*
 * Holds the paging, search, tag, active-state and custom-field settings for a filtered list, with
 * defaults set in the constructor. ActiveId keeps the Selected flags of ActiveOptions in step with
 * the chosen state. IsDefault compares current values against those defaults to tell whether
 * anything narrows the list, and IsFiltered is its negation.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Infrastructure.Concrete
{
    public class FilterCriteria : PagingCriteria, IFilterCriteria
    {
        #region Constructors and Destructors

        public FilterCriteria()
        {
            Search = "";
            ViewName = "";
            Tags = "";
            OverrideIsDefault = false;
            LoadCriteriaFromUrl = false;
            // The empty value stands for state 1, which the ActiveId setter depends on.
            ActiveOptions = new List<ListItemString>
            {
                new ListItemString {Value = "", Text = "Active", Selected = true},
                new ListItemString {Value = "0", Text = "Inactive"},
                new ListItemString {Value = "2", Text = "All"}
            };

            // ActiveList carries the same three states as ids but is not updated by the ActiveId
            // setter.
            ActiveList = new List<ListItemIdDescription>
            {
                new ListItemIdDescription(1, "Active") { Selected = true },
                new ListItemIdDescription(0, "Inactive"),
                new ListItemIdDescription(2, "All")
            };

            CustomFieldCriteria = new CustomFieldCriteria();
            FilterOptions = new List<FilterOption>
            {
                new BooleanFilterOption(23, 500)
            };
        }

        #endregion

        #region Fields

        private string _search = "";
        /// <summary>
        /// A null active id counts as 1 (Active) in both the ActiveId setter and IsDefault.
        /// </summary>
        private int? _activeId = null;

        #endregion

        #region Properties

        public string Search
        {
            get { return _search; }
            set
            {
                _search = value;
                // The literal text "null" is stored as "", so Search never holds it.
                if (!string.IsNullOrEmpty(_search) && _search == "null") _search = "";
            }
        }
        public int? FilterId { get; set; }
        public string Tags { get; set; }
        public int? ActiveId
        {
            get { return _activeId; }
            set
            {
                _activeId = value;
                // Selects exactly the option whose parsed value equals the active id, treating a
                // null id and the unparseable "" value as 1. ActiveId = null selects "Active", 2
                // selects "All", and 5 selects none.
                ActiveOptions.ForEach(o =>
                {
                    int id;
                    if (!int.TryParse(o.Value, out id)) id = 1;
                    o.Selected = _activeId.GetValueOrDefault(1) == id;
                });
            }
        }
        public List<ListItemString> ActiveOptions { get; set; }
        public List<ListItemIdDescription> ActiveList { get; set; }

        /// <summary>
        /// True only when there is no override, Tags is empty or "null", Search is empty, the
        /// active id is null or 1, and CustomFieldFilterId is 0. IsDefault is virtual, so
        /// IsFiltered follows any override.
        /// </summary>
        public virtual bool IsDefault()
        {
            return (!OverrideIsDefault &&
                    string.IsNullOrEmpty(Tags == "null" ? null : Tags) &&
                    ((string.IsNullOrEmpty(Search == "null" ? null : Search) && _activeId.GetValueOrDefault(1) == 1) &&
                     CustomFieldCriteria.CustomFieldFilterId == 0));
        }

        public bool IsFiltered
        {
            get { return !IsDefault(); }
        }

        public bool OverrideIsDefault { get; set; }
        public string ViewName { get; set; }

        public CustomFieldCriteria CustomFieldCriteria { get; set; }
        public List<FilterOption> FilterOptions { get; set; }

        public int CriteriaType { get; set; }

        public bool? InitialLoad { get; set; }

        public bool? IsReset { get; set; }

        public bool HasFilterOptions()
        {
            // Only options whose EntityType is not Hardcoded count, so a null list or one holding
            // only hardcoded options gives false.
            return FilterOptions != null && FilterOptions.Where(f => !(f.EntityType == (int)ZalriRio.Synergy.Enumerations.FilterType.Hardcoded)).Any();
        }

        public bool IncludeHardcodedFilters { get; set; }

        public bool? LoadCriteriaFromUrl { get; set; }

        #endregion
    }
}
