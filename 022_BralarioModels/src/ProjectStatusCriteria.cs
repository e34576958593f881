using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class ProjectStatusCriteria : FilterCriteria
    {
        public long OrganisationId { get; set; }
        public long? StatusTypeId { get; set; }
    }
}
