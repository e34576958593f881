using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for contact lists, for an organisation or for the contacts of one project. Null ids
    /// and dates mean "any"; the dates are inclusive lower bounds.
    /// </summary>
    public class ContactListCriteria : FilterCriteria
    {
        public ContactListCriteria()
        {
            ContactTypeIds = new List<long>();
        }

        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long? ParentContactId { get; set; }
        public long? RoleId { get; set; }
        public bool IsCompany { get; set; }
        public bool IncludeParent { get; set; }
        public List<long> ContactTypeIds { get; set; }
        public string ContactTypeFilterValue { get; set; }

        /// <summary>
        /// Lowest security level a staff contact must hold to be listed.
        /// </summary>
        public long MinSecurityLevel { get; set; }

        /// <summary>
        /// First-letter range of the name, for example "AToE" or "0To9".
        /// </summary>
        public string StartsWithRange { get; set; }

        /// <summary>
        /// Null lists project contacts whether active or not.
        /// </summary>
        public bool? ProjectContactActiveState { get; set; }
        public bool InvoiceContactsOnly { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
