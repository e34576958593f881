/*
 * Paging criteria with the organisation, optional status and search values used to list purchase
 * orders.
 */
namespace Bralario.Infrastructure.Concrete
{
    public class PurchaseOrderCriteria : PagingCriteria
    {
        public long OrganisationId { get; set; }
        public int? PurchaseOrderStatusId { get; set; }
        public string Search { get; set; }
        public bool SearchAll { get; set; }
    }
}
