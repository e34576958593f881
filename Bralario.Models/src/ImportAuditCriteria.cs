/*
 * Filter criteria narrowed by a list of import type ids, as in ImportAudit.ImportTypeId.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    public class ImportAuditCriteria : FilterCriteria
    {
        public List<int> ImportTypeIds { get; set; }
    }
}
