using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for a user's queued background jobs, by type, parent object and whether they are
    /// closed.
    /// </summary>
    public class UserJobQueueCriteria : FilterCriteria
    {
        public bool? Closed { get; set; }
        public long? Id { get; set; }
        /// <summary>
        /// The job types to list; none means all.
        /// </summary>
        public List<Bralario.Infrastructure.WellKnownConstants.UserQueueJobTypes> JobType { get; set; }
        public long? ParentObjectId { get; set; }
        public long? ParentObjectType { get; set; }
        public string Username { get; set; }
    }
}
