/*
 * Active-state filter values, and a serializable paging criteria type whose copy constructor
 * copies the base paging state, active filter, project and search, and builds a fresh custom field
 * criteria object.
 */
using System;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Implicit values: InActive is 0, Active is 1 and All is 2.
    /// </summary>
    public enum ActiveFilter
    {
        InActive,
        Active,
        All
    }

    [Serializable]
    public class FilterCriteria : PagingCriteria
    {
        public FilterCriteria() : base() { }

        public FilterCriteria(FilterCriteria filterCriteria)
            : base(filterCriteria)
        {
            ActiveId = filterCriteria.ActiveId;
            ProjectId = filterCriteria.ProjectId;
            Search = filterCriteria.Search;
            CustomFieldCriteria = filterCriteria.CustomFieldCriteria != null
                ? new CustomFieldFilterCriteria(filterCriteria.CustomFieldCriteria)
                : null;
        }
    }
}
