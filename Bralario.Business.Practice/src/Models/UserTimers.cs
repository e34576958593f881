/*
 * UserTimer holds one timer record: a start date, an optional end date, the owner, the text, a
 * running flag, a duration and its display string, and the ids and names of the organisation,
 * project, stage and task. UserTimerCriteria extends FilterCriteria with an integer FilterType,
 * which is meant to match one of its three constants.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bralario.Infrastructure.Concrete;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Business.Practice.Models
{
    public class UserTimer
    {
        public string Id { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// Null means no end date has been recorded.
        /// </summary>
        public DateTime? EndDate { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Data-annotation validation rejects a null, empty or whitespace-only Text.
        /// </summary>
        [Required]
        public string Text { get; set; }

        public bool IsRunning { get; set; }

        public string GroupId { get; set; }
        /// <summary>
        /// Duration and DurationDisplay are set separately. Nothing here derives the display text
        /// from the number.
        /// </summary>
        public double Duration { get; set; }

        public string DurationDisplay { get; set; }

        public string Details { get; set; }

        public long OrganisationId { get; set; }
        public string OrganisationName { get; set; }
        public string OrganisationSlug { get; set; }
        public long ProjectId { get; set; }
        public string ProjectName { get; set; }
        public long StageId { get; set; }
        public string StageName { get; set; }
        public long TaskId { get; set; }
        public string TaskName { get; set; }
        public bool IsToday { get; set; }

        public DateTime? MostRecentStartDate { get; set; }
    }

    public class UserTimerCriteria: FilterCriteria
    {
        /// <summary>
        /// This defaults to 0, which matches none of the three constants below, so callers should
        /// set it explicitly.
        /// </summary>
        public int FilterType { get; set; }

        public const int FilterTypeLast10 = 1;
        public const int FilterTypeLastSevenDays = 2;
        public const int FilterTypeAllTimes = 3;

    }
}
