/*
 * Filter criteria with one added project id.
 */
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    
    public class PurchaseOrderByProjectIdRequestBody : FilterCriteria
    {
        public long ProjectId { get; set; }
    }
}
