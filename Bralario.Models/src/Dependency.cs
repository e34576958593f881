/*
 * Entity linking a predecessor item to a successor item within an organisation. Each side is
 * identified by a type number plus an id, so items of different kinds can be linked.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Links a predecessor item to a successor item
    /// </summary>
    public class Dependency : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The database generates Id. Id is the second column of IX_Dependency_1, after
        /// OrganisationId, so index lookups start from the organisation.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Index("IX_Dependency_1", 2)]
        public long Id { get; set; }

		[Index("IX_Dependency_1", 1)]
        public override long OrganisationId { get; set; }

        /// <summary>
        /// PredecessorId is only meaningful together with PredecessorType, since ids of different
        /// types may collide.
        /// </summary>
        public int PredecessorType { get; set; }
        public long PredecessorId { get; set; }

        public int SuccessorType { get; set; }
        public long SuccessorId { get; set; }
        public bool NotifyManagerOnComplete { get; set; }
        [MaxLength(100)] public string CreatedBy { get; set; }

        public System.DateTime CreatedDate { get; set; }

        [MaxLength(100)] public string UpdatedBy { get; set; }

        public System.DateTime UpdatedDate { get; set; }



    }
}
