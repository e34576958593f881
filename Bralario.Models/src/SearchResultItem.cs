/*
 * Shapes search output: SearchResults wraps the criteria used, a list of result items and a total
 * count, while the two small ForSearch classes carry a security level and tag values per record.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class SearchResultItem
    {
        public long OrganisationId { get; set; }
        public long DbId { get; set; }
        public long ParentObjectId { get; set; }
        public string Name { get; set; }
        public string FullText { get; set; }
        public string EntityType { get; set; }
        public string OfficeName { get; set; }
        public int BaseSecurityLevel { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime DefaultDate { get; set; }
        public string UpdatedBy { get; set; }
        public string Extension { get; set; }
        public double Score { get; set; }
    }

    public class SearchResults
    {
        public SearchResults()
        {
            // ResultItems starts empty; Criteria stays null until set, and TotalCount is set on
            // its own rather than taken from the list's count.
            ResultItems = new List<SearchResultItem>();
        }

        public SearchCriteria Criteria { get; set; }
        public List<SearchResultItem> ResultItems { get; set; }
        public long TotalCount { get; set; }
    }

    public class SecurityLevelForSearch
    {
        public long Id { get; set; }
        public int BaseAccesslevel { get; set; }
    }

    public class TagForSearch
    {
        public long ParentId { get; set; }
        /// <summary>
        /// Values is a single string, not a list.
        /// </summary>
        public string Values { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
