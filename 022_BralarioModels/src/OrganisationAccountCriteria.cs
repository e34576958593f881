using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for the administration list of subscriptions and their organisations.
    /// </summary>
    public class OrganisationAccountCriteria : FilterCriteria
    {
        public long? IndustryId { get; set; }
        public long? ProductId { get; set; }
        public bool? ShowAllSubs { get; set; }
        public bool ReadyForMigration { get; set; }
    }
}
