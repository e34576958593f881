using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Paging and filter for the rows of an import job; RecordTypeFilter picks which kind of row to
    /// list.
    /// </summary>
    public class ImportContactsCriteria : FilterCriteria
    {
        public string RecordTypeFilter { get; set; }
    }
}
