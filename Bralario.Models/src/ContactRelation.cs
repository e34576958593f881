using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ContactRelation : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Index 1 serves lookups by contact and index 2 lookups by parent, both within an
        /// organisation.
        /// </summary>
        [Index("IX_ContactRelation_1", Order = 3)]
        public long Id { get; set; }

        /// <summary>
        /// Organisation id
        /// </summary>
        [Index("IX_ContactRelation_1", Order = 1)]
        [Index("IX_ContactRelation_2", Order = 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// id of the Contact being related - can be nullable to accomodate etc...
        /// </summary>
        [Index("IX_ContactRelation_1", Order = 2)]
        public long? ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        /// <summary>
        /// id of the ParentContact - can be nullable to accomodate vendor invoices and system bills
        /// </summary>
        [Index("IX_ContactRelation_2", Order = 2)]
        public long? ParentContactId { get; set; }
        public virtual Contact ParentContact { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
