using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class ImportContactsCriteria : FilterCriteria
    {
        public string RecordTypeFilter { get; set; }
    }
}
