/*
 * Local organisation record sent to Zendesk. ExternalId drives the lookup, and the constructor
 * starts Domain_Names empty so the proxy can iterate it.
 */
using System.Collections.Generic;

namespace Bralario.Data.Zendesk.Entities
{
    public class Organisation
    {
        public Organisation()
        {
            this.Domain_Names = new List<string>();
        }

        public string Name { get; set; }
        public string ExternalId { get; set; }
        public List<string> Domain_Names { get; set; }
        public string Country { get; set; }
    }
}
