using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class PreBillCriteria : FilterCriteria
    {
        public long ProjectId { get; set; }
        public long? SelectedPreBillStatusId { get; set; }
    }
}
