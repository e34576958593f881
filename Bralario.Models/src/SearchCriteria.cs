/*
 * Carries one search request: text, filter, facet selections, date ranges, ordering, paging,
 * culture and a highlight choice. The constructor fills working defaults, including one facet
 * group with five entity types, all selected; SetDefaultRanges builds a range set but does not
 * store it.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class SearchCriteria
    {
        public SearchCriteria()
        {
            SearchText = string.Empty;
            Filter = string.Empty;
            // Dictionary keys compare case-sensitively by default, so the facet group sits under
            // "entitytype" and a lookup with "EntityType" finds nothing.
            Facets = SetDefaultFacets();
            Ranges = new Dictionary<string, RangeFilter>();
            OrderBy = new List<string>();
            // Page starts at 1 and PageSize at 20; TimeZoneId and Size are not set and stay null.
            Page = 1;
            PageSize = 20;
            CultureId = "en-AU";
            IsLimitedSearch = false;
            ApplyHighlight = true;
        }
        public long OrganisationId { get; set; }
        public string SearchText { get; set; }
        public string Filter { get; set; }
        public Dictionary<string, List<FacetStructure>> Facets { get; set; }
        public List<string> OrderBy { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public Dictionary<string, RangeFilter> Ranges { get; set; }
        public string TimeZoneId { get; set; }
        public string CultureId { get; set; }
        public int? Size { get; set; }
        public bool IsLimitedSearch { get; set; }
        public bool ApplyHighlight { get; set; }

        private Dictionary<string, List<FacetStructure>> SetDefaultFacets()
        {
            var facets = new Dictionary<string, List<FacetStructure>>();
            // "EntityType".ToLower() gives the key "entitytype", while each entry's FacetKey keeps
            // the mixed case "EntityType".
            facets.Add("EntityType".ToLower(), new List<FacetStructure>
                    {
                        new FacetStructure { Name = "Projects", FacetKey = "EntityType", IsSelected = true },
                        new FacetStructure { Name = "Contacts", FacetKey = "EntityType", IsSelected = true},
                        new FacetStructure { Name = "Documents", FacetKey = "EntityType", IsSelected = true },
                        new FacetStructure { Name = "Invoices", FacetKey = "EntityType", IsSelected = true },
                        new FacetStructure { Name = "Emails", FacetKey = "EntityType", IsSelected = true }
                    });
            return facets;
        }

        /// <summary>
        /// Returns a new dictionary with one "defaultDate" entry whose Start and End are null; it
        /// neither reads nor writes the Ranges property, so a caller must assign the result to
        /// apply it.
        /// </summary>
        public Dictionary<string, RangeFilter> SetDefaultRanges(string TimeZoneId = "AUS Eastern Standard Time")
        {
            var ranges = new Dictionary<string, RangeFilter>();
            ranges.Add("defaultDate", new RangeFilter("DefaultDate", true)
            {
                End = null,
                Start = null
            });
            return ranges;
        }
    }

}
