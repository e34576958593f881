/*
 * Models timers for users working on projects, stages and tasks, plus their stopped history
 * grouped for timesheets. It also defines a per-week breakdown of daily minutes and seconds, and a
 * year and week pair. UserTimer keeps a string Id from which the storage partition is derived
 * through TableKey. Its end date is optional, while UserTimerHistory always carries one.
 */
using Bralario.Infrastructure.Concrete;
namespace Bralario.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Collections.Generic;
    public class UserTimer : BasePracticeModelWithOrganisationId
    {
        public string Id { get; set; }

        /// <summary>
        /// The table partition the row is in, from its Id.
        /// </summary>
        public string PartitionKey
        {
            // There is no setter, and the key is parsed from Id on every read, so it always stays
            // in step with the current Id.
            get { return TableKey.Parse(Id).PartitionKey; }
        }

        public DateTime StartDate { get; set; }

        /// <summary>
        /// EndDate is nullable, so a timer can exist without an end time.
        /// </summary>
        public DateTime? EndDate { get; set; }

        public string UserName { get; set; }

        public string Text { get; set; }

        public bool IsRunning { get; set; }

        public string GroupId { get; set; }

        public double Duration { get; set; }

        public override long OrganisationId { get; set; }

        public string OrganisationName { get; set; }

        public string OrganisationSlug { get; set; }

        public long ProjectId { get; set; }
        
        public string ProjectNumber { get; set; }

        public string ProjectName { get; set; }

        public long StageId { get; set; }

        public string StageName { get; set; }

        public long TaskId { get; set; }

        public string TaskName { get; set; }

        public DateTime CreatedOn { get; set; }

        public long TimesheetId { get; set; }

        public long FeeTypeId { get; set; }
    }

    public class UserTimerHistory : BasePracticeModelWithOrganisationId
    {
        public string Id { get; set; }

        public string TimesheetGroupId { get; set; }

        public DateTime StartDate { get; set; }

        /// <summary>
        /// Unlike UserTimer, the history row's end date is required.
        /// </summary>
        public DateTime EndDate { get; set; }

        public string UserName { get; set; }

        public string Text { get; set; }

        public string GroupId { get; set; }

        public double Duration { get; set; }

        public override long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public string ProjectName { get; set; }

        public string StageName { get; set; }

        public long StageId { get; set; }

        public string TaskName { get; set; }

        public long TaskId { get; set; }
    }

    public class WeeklyUserTimer
    {
        public WeeklyUserTimer()
        {
            // Both lists start empty so callers can add to them without null checks; nothing here
            // fixes how many entries they hold.
            DailyMinutes = new List<long>();
            DailySeconds = new List<long>();
        }
        public string Id { get; set; }
        public string GroupId { get; set; }
        public string Text { get; set; }
        public IList<long> DailyMinutes { get; set; }
        public IList<long> DailySeconds { get; set; }
    }

    public class YearWeekNo
    {
        /// <summary>
        /// Year and Week stay 0 until assigned.
        /// </summary>
        public YearWeekNo() { }
        public int Year { get; set; }
        public int Week { get; set; }
    }
}
