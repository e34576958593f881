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
        /// <summary>
        /// Which subscriptions to list, by expiry: one of the SHOW_* values (null lists all).
        /// </summary>
        public int? ShowAllSubs { get; set; }

        // Option values of ShowAllSubs (kept as strings, as the option lists hold them).
        public const string SHOW_SUBSCRIPTIONS_ALL = "0";
        public const string SHOW_SUBSCRIPTOINS_EXPIRED = "1";
        public const string SHOW_SUBSCRIPTOINS_NON_EXPIRED = "2";
        public bool ReadyForMigration { get; set; }
    }
}
