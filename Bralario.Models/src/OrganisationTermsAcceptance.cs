using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one acceptance of the terms by an organisation's owner, recorded
    /// when the owner changes the organisation's legal details.
    /// </summary>
    public class OrganisationTermsAcceptance : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }
        public string OwnerEmail { get; set; }
        public bool IsApproved { get; set; }
        public DateTime ApprovedDate { get; set; }
    }
}
