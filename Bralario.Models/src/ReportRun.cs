/*
 * Entity linking a Report and a Contact under an organisation, with a count and audit fields; both
 * composite indexes start with OrganisationId, so per-organisation queries can use them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models {
  public class ReportRun : BasePracticeModelWithOrganisationId {
    /// <summary>
    /// Second key of IX_ReportRun_1, after OrganisationId, ordering rows by organisation and then
    /// Id.
    /// </summary>
    [Index("IX_ReportRun_1", 2)]
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }

    [Index("IX_ReportRun_1", 1)]
    [Index("IX_ReportRun_2", 1)]
    public override long OrganisationId { get; set; }

    /// <summary>
    /// Second key of IX_ReportRun_2, supporting lookups by organisation and report.
    /// </summary>
    [Index("IX_ReportRun_2", 2)]
    public long ReportId { get; set; }
    public virtual Report Report { get; set; }

    public long ContactId { get; set; }
    public virtual Contact Contact { get; set; }

    public int Count { get; set; }

    [MaxLength(100)]
    public string CreatedBy { get; set; }

    public DateTime CreatedDate { get; set; }

    [MaxLength(100)]
    public string UpdatedBy { get; set; }

    public DateTime UpdatedDate { get; set; }
  }
}
