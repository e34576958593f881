/*
 * Carries a cost rate recalculation request and its outcome. The request gives the organisation
 * and subscription scope, an optional integer date range, and flags that skip the edit, lock date
 * and status checks. The outcome is a set of counters for successful transactions, failed
 * transactions and failures per check.
 */
using Bralario.L10n;

namespace Bralario.Models.Api.v2
{
    public class RecalculateCostRateJson
    {
        public long OrganisationId { get; set; }
        public long SubscriptionId { get; set; }
        public int? StartDate { get; set; }
        public int? EndDate { get; set; }
        public bool SkipLockDateValidation { get; set; }
        public bool SkipStatusValidation { get; set; }
        public bool SkipEditValidation { get; set; }
        public int FailedEditValidationCount { get; set; }
        public int FailedLockDateValidationCount { get; set; }
        public int FailedStatusValidationCount { get; set; }
        public int SuccessfulTransactionCount { get; set; }
        public int FailedTransactionCount { get; set; }
    }
}
