/*
 * Stores a decimal target per organisation and integer kanban type, with the filter criteria it
 * applies to held as text, plus audit stamps.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class KanbanTarget : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        public int KanbanTypeId { get; set; }

        /// <summary>
        /// Unlike CreatedBy and UpdatedBy, this string has no MaxLength attribute.
        /// </summary>
        public string FilterCriteria { get; set; }

        public decimal Target { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
