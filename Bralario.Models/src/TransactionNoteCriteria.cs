/*
 * Adds an optional transaction id to the shared FilterCriteria for looking up transaction notes.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class TransactionNoteCriteria : FilterCriteria
    {
        public long? TransactionId { get; set; }
    }
}
