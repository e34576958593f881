/*
 * Filter criteria for a listing, adding a ProjectId to the inherited FilterCriteria.
 */
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class BullClipFilterCriteria : FilterCriteria
    {
        public long ProjectId { get; set; }
    }
}
