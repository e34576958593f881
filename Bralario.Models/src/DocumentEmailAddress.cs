using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Bralario.Models
{
    /// <summary>
    /// Id carries no Key attribute, so the key is found by the Id naming convention; the index puts
    /// organisation, id and email in that order.
    /// </summary>
    public class DocumentEmailAddress : BasePracticeModelWithOrganisationId
    {

        /// <summary>
        /// System generated id
        /// </summary>
        [Index("IX_DocumentEmailAddress_1", Order = 2)]
        public long Id { get; set; }

        /// <summary>
        /// Practice generated id
        /// </summary>
        [Index("IX_DocumentEmailAddress_1", Order = 1)]
        public override long OrganisationId { get; set; }

        //Child Objects
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// System generated id
        /// </summary>
        public long DocumentVersionId { get; set; }
        //Child Objects
        public virtual DocumentVersion DocumentVersion { get; set; }

        /// <summary>
        /// An address for holding the to_address and cc_address from the Email blocks in TL
        /// </summary>
        public bool ToAddress { get; set; } //If this is false then CCAddress should be true

        /// <summary>
        /// An address for holding the to_address and cc_address from the Email blocks in TL
        /// </summary>
        public bool CCAddress { get; set; }

        /// <summary>
        /// The email address for the user , may or not be in the system
        /// </summary>
        [Index("IX_DocumentEmailAddress_1", Order = 3)]
        [MaxLength(100)]
        public string Email { get; set; }

        /// <summary>
        /// The name of the user, if in the system then 'first surname'
        /// </summary>
        public string DisplayName { get; set; }
    }
}
