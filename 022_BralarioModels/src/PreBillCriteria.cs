using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for the pre-bills of a project.
    /// </summary>
    public class PreBillCriteria : FilterCriteria
    {
        public long ProjectId { get; set; }
        public long? SelectedPreBillStatusId { get; set; }
    }
}
