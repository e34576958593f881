using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for bill lists, for an organisation or for the bills of one context (ContextType and
    /// ContextId, such as a project).
    /// </summary>
    public class BillsCriteria : FilterCriteria
    {
        public long? BillStatusId { get; set; }
        public long ContextId { get; set; }
        public string ContextType { get; set; }
        public long OrganisationId { get; set; }
    }
}
