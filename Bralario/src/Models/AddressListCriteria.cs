/*
 * Criteria for an address list, scoped by organisation id, project id and a list of contact ids.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using NodaTime;
using System.Collections.Generic;

namespace Bralario.Models {
    public class AddressListCriteria : FilterCriteria {
        public AddressListCriteria() {
            // Starts non-null so callers can add contact ids without a null check.
            this.ContactIds = new List<long>();
        }
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public List<long> ContactIds { get; set; }
    }
}
