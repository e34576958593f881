/*
 * Adds task-list filter values to those of FilterCriteria: contact, office, project, stage, task
 * or type id, name or search text, a single date or a DateRange, and who created or last updated a
 * task and when. Each value can be left null.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for task lists.
    /// </summary>
    public class TaskCriteria : FilterCriteria
    {
        public long? ContactID { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? Date { get; set; }
        public DateRange DateRange { get; set; }
        public string Name { get; set; }
        public long? OfficeId { get; set; }
        public long? ProjectId { get; set; }
        public string SearchText { get; set; }
        public long? StageId { get; set; }
        public long? TaskId { get; set; }
        public long? TypeId { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
