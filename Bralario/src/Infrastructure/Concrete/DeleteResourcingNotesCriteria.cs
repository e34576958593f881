/*
 * Plain criteria object carrying two lists of long ids.
 */
using System.Collections.Generic;

namespace Bralario.Infrastructure.Concrete
{
    public class DeleteResourcingNotesCriteria
    {
        /// <summary>
        /// Neither list has an initializer, so each starts null.
        /// </summary>
        public List<long> ResourcedStaffIds { get; set; }

        public List<long> ResourcedRateIds { get; set; }
    }
}
