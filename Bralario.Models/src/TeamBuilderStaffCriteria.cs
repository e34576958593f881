/*
 * Filter settings for finding staff, extending FilterCriteria with name, reports-to, skills,
 * qualifications, office and rate choices.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class TeamBuilderStaffCriteria : FilterCriteria
    {
        /// <summary>
        /// Skills and Qualifications start as empty lists, so callers can add to them without a
        /// null check.
        /// </summary>
        public TeamBuilderStaffCriteria()
        {
            Skills = new List<string>();
            Qualifications = new List<string>();
        }

        public string Name { get; set; }
        public Int64 ReportsToId { get; set; }
        public List<string> Skills { get; set; }
        public List<string> Qualifications { get; set; }
        public bool IncludeReportsToContact { get; set; }
        public Int64? OfficeId { get; set; }
        public Int64? RateId { get; set; }
        /// <summary>
        /// Nullable, yet it starts as false rather than null.
        /// </summary>
        public bool? GetNextUnavailability { get; set; } = false;
        public bool? OnlyIncludePrimaryRateAndPrimaryOffice { get; set; }
    }
}
