/*
 * Records that a submittal is shared with a contact as a database entity, with an active flag and
 * audit fields. Here SetKey is a stored string, unlike the NotMapped Guid SetKey on Submittal.
 * ContactId, SubmittalId and ProjectId are plain keys with no navigation properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A contact a submittal is shared with (SetKey identifies the share).
    /// </summary>
    public class SubmittalShare : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public string SetKey { get; set; }
        public long ContactId { get; set; }
        public long SubmittalId { get; set; }
        public long ProjectId { get; set; }
        public bool Active { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
