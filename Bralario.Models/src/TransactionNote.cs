/*
 * Persists one status change of a transaction as an entity: the transaction it belongs to, the
 * from and to status ids with their names, an optional comment and audit fields. Column limits and
 * the index come from data annotation attributes, which the database mapping reads when building
 * the schema.
 */
using Bralario.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class TransactionNote : BasePracticeModelWithOrganisationId
    {

        /// <summary>
        /// The database assigns the identity value on insert, so new notes leave Id unset.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Places OrganisationId first, order 1, in the index named IX_TransactionNote_1.
        /// </summary>
        [Index("IX_TransactionNote_1", 1)]
        public override long OrganisationId { get; set; }

        public long TransactionId { get; set; }
        /// <summary>
        /// Virtual navigation for TransactionId, which lets the mapping layer load the transaction
        /// lazily through a proxy.
        /// </summary>
        public virtual Transaction Transaction { get; set; }

        public long FromStatusId { get; set; }
        /// <summary>
        /// Status names longer than 20 characters exceed the column limit, the same for ToStatus.
        /// </summary>
        [MaxLength(20)]
        public string FromStatus { get; set; }
        public long ToStatusId { get; set; }
        [MaxLength(20)]
        public string ToStatus { get; set; }

        /// <summary>
        /// Comments are limited to 500 characters.
        /// </summary>
        [MaxLength(500)]
        public string Comment { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
