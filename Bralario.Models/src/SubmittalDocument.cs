/*
 * Links one document to a submittal within a project as a database entity, with audit fields. Only
 * Document has a navigation property here. SubmittalId and ProjectId are plain keys, and the
 * SubmittalDocuments collection on Submittal is the way back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A document included in a submittal.
    /// </summary>
    public class SubmittalDocument : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long DocumentId { get; set; }
        public virtual Document Document { get; set; }
        public long ProjectId { get; set; }
        public long SubmittalId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
