/*
 * Carries a staff member's details together with resourcing summaries and lists of resourced and
 * empty weeks. ConvertToJson builds one from a Contact. The constructor makes the three lists
 * empty, so they are not null on a new instance.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class StaffResourceDTO 
    { 
        public StaffResourceDTO()
        {
            ResourcingSummaries = new List<ResourcingSummary>();
            ResourcedWeekList = new List<YearWeekNo>();
            EmptyWeekList = new List<YearWeekNo>();
        }
        
        public long Id { get; set; }
            
        public string Name { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public long? RateId { get; set; }

        public decimal? DefaultRate { get; set; }

        public long? ReportsToId { get; set; }

        public string PrimaryRateName { get; set; }

        public List<ResourcingSummary> ResourcingSummaries { get; set; }

        public List<YearWeekNo> ResourcedWeekList { get; set; }

        public List<YearWeekNo> EmptyWeekList { get; set; }

        /// <summary>
        /// A DateTime, not nullable, so it reads DateTime.MinValue until set.
        /// </summary>
        public DateTime FirstEmptyWeek { get; set; }

        /// <summary>
        /// Builds a new instance by copying only Id, Name, FirstName, LastName, Email and
        /// PrimaryRateName, so RateId, DefaultRate and ReportsToId stay null and the lists stay
        /// empty. A null model throws NullReferenceException on the first property read.
        /// </summary>
        public static StaffResourceDTO ConvertToJson(Contact model)
        {
            return new StaffResourceDTO()
            {
                Id = model.Id,
                Name = model.Name,
                FirstName = model.FirstName,
                LastName = model.LastName,
                Email = model.Email,
                PrimaryRateName = model.PrimaryRateName
            };
        }

    }
}
