/*
 * A persisted link that places a contact in an office within an organisation, with a flag marking
 * the default office.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class StaffOffice : BasePracticeModelWithOrganisationId
    {
        public StaffOffice()
        {
        }
        /// <summary>
        /// Identity key assigned by the database.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }
        public long OfficeId { get; set; }
        public virtual Office Office { get; set; }
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>
        /// Not mapped, so this flag lives only in memory and is never saved.
        /// </summary>
        [NotMapped]
        public bool OccursInUpdate { get; set; }
    }
}
