/*
 * Simple filter criteria plus a list of type options, created empty so callers can add to it
 * directly.
 */
using System.Collections.Generic;

namespace Bralario.Infrastructure.Concrete
{
    public class PaymentTermCriteria : SimpleFilterCriteria
    {
        public List<ListItemIdDescription> TypeOptions { get; set; }

        public PaymentTermCriteria()
        {
            TypeOptions = new List<ListItemIdDescription>();
        }
    }
}
