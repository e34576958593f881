/*
 * Defines an organisation's to-do states: description, type id, sort order, active and default
 * flags, and an optional column count.
 */
namespace Bralario.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class ToDoState : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is the key and takes database-generated identity values, so inserts leave it unset
        /// and the new value is read back after saving. It sits second in IX_ToDoState_1, after
        /// OrganisationId.
        /// </summary>
        [Index("IX_ToDoState_1", 2)]
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]

        public long Id { get; set; }

        [Index("IX_ToDoState_1", 1)]
        public override long OrganisationId { get; set; }

        [MaxLength(100)]
        public string Description { get; set; }

        public int ToDoStateTypeId { get; set; }

        public long Sort { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// IsDefault is a plain flag; nothing here keeps it to one state per organisation.
        /// </summary>
        public bool IsDefault { get; set; }

        public int? Columns { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
