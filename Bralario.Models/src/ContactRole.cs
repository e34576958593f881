using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Contains the roles in the API token
    /// NB NOT USED
    /// </summary>
    public class ContactRole : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// id
        /// </summary>
        [Index("IX_ContactRole_1", Order = 3)]
        [Key]
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Organisation id
        /// </summary>
        [Index("IX_ContactRole_1", Order = 1)]
        public override long OrganisationId { get; set; }

        /// <summary>
        /// id of related Contact
        /// </summary>
        [Index("IX_ContactRole_1", Order = 2)]
        public long ContactId { get; set; }
        /// <summary>
        /// related Contact
        /// </summary>
        public virtual Contact Contact { get; set; }

        /// <summary>
        /// id of related Role
        /// </summary>
        public long RoleId { get; set; }
        /// <summary>
        /// related Role
        /// </summary>
        public virtual Role Role { get; set; }

        /// <summary>
        /// user name of creator
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }

        /// <summary>
        /// date created
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// user name of updater
        /// </summary>
        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        /// <summary>
        /// date updated
        /// </summary>
        public DateTime UpdatedDate { get; set; }
    }
}
