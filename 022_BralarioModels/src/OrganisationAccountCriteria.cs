using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class OrganisationAccountCriteria : FilterCriteria
    {
        public long? IndustryId { get; set; }
        public long? ProductId { get; set; }
        public bool? ShowAllSubs { get; set; }
    }
}
