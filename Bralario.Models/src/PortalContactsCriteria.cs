/*
 * Filter inputs for a contact search scoped by project and organisation. It holds ids to exclude,
 * an optional minimum access level, flags describing the current user and an optional parent
 * contact.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class PortalContactsCriteria : FilterCriteria
    {
        public long ProjectId { get; set; }

        public long OrganisationId { get; set; }

        public IList<long> ExcludeProjectContactIds { get; set; }

        public int? MinPortalAccessLevel { get; set; }

        public bool IsExternalUser { get; set; }

        public bool IsIndividual { get; set; }

        /// <summary>
        /// ID of contact for authenticated user
        /// </summary>
        public long CurrentContactId { get; set; }

        public long? ParentContactId { get; set; }
    }
}
