/*
 * Records one status change of a stage as a database entity scoped by OrganisationId. It stores
 * the status and status type left and those moved to, plus audit fields for who wrote or changed
 * the record and when. Project and Stage are virtual navigation properties that match ProjectId
 * and StageId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A change of a stage's status: from which status (and status type) to which, and when.
    /// </summary>
    public class StageStatusChange : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        /// <summary>
        /// Each side pairs a status type id with a status id, and all four are required,
        /// non-nullable longs.
        /// </summary>
        public long FromStatusTypeId { get; set; }
        public long FromStatusId { get; set; }
        public long ToStatusTypeId { get; set; }
        public long ToStatusId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual Project Project { get; set; }
        public virtual Stage Stage { get; set; }
    }
}
