using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for the project statuses of an organisation, by status type.
    /// </summary>
    public class ProjectStatusCriteria : FilterCriteria
    {
        public long OrganisationId { get; set; }
        public long? StatusTypeId { get; set; }
    }
}
