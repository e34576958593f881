/*
 * Per-organisation document type entity for Entity Framework; both constructors start it active,
 * and the database fills Id on insert.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
  public class DocumentType : BasePracticeModelWithOrganisationId
  {
    public DocumentType()
    {
      IsActive = true;
    }
    /// <summary>
    /// Sets only organisation, description and the active flag; audit names stay null and dates
    /// stay DateTime.MinValue until set.
    /// </summary>
    public DocumentType(long organisationId, string description)
    {
      OrganisationId = organisationId;
      Description = description;
      IsActive = true;
    }

    [Index("IX_DocumentType_1", 2)]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    public long Id { get; set; }
    /// <summary>
    /// Leads composite index IX_DocumentType_1, with Id second.
    /// </summary>
    [Index("IX_DocumentType_1", 1)]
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
