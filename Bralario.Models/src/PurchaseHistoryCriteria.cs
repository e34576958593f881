/*
 * Adds the subscription and organisation whose purchase history is queried to the shared filter
 * criteria.
 */
namespace Bralario.Models
{
    using Infrastructure.Concrete;

    public class PurchaseHistoryCriteria : FilterCriteria
    {
        public PurchaseHistoryCriteria()
        {
        }

        public long SubscriptionId { get; set; }

        public long OrganisationId { get; set; }
    }
}
