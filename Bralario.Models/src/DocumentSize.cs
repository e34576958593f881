/*
 * Describes a per-organisation document size entry for Entity Framework, with an active flag and
 * audit fields recording who created it and who last updated it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
  public class DocumentSize : BasePracticeModelWithOrganisationId
  {
    /// <summary>
    /// Second column of composite index IX_DocumentSize_1, after OrganisationId; the database
    /// assigns the value on insert.
    /// </summary>
    [Index("IX_DocumentSize_1", 2)]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    public long Id { get; set; }

    [Index("IX_DocumentSize_1", 1)]
    public override long OrganisationId { get; set; }
    public virtual Organisation Organisation { get; set; }

    [MaxLength(100)]
    public string Description { get; set; }
    public bool IsActive { get; set; }

    [MaxLength(100)]
    public string CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
    [MaxLength(100)]
    public string UpdatedBy { get; set; }
    public DateTime UpdatedDate { get; set; }
  }
}
