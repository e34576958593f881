/*
 * Stores one qualification held by a staff member within an organisation: its name, issuing
 * authority, reference, an optional expiry and an optional linked Document, plus created/updated
 * audit stamps. Expiry and DocumentId are nullable, so a qualification can have no expiry date and
 * no attached document.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class Qualifications : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public override long OrganisationId { get; set; }
        public long StaffId { get; set; }

        public string Name { get; set; }

        public string Authority { get; set; }

        public string Reference { get; set; }

        public DateTime? Expiry { get; set; }

        public long? DocumentId { get; set; }
        public virtual Document Document { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

    }
}
