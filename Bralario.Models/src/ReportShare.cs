/*
 * Entity sharing a Report within an organisation with an optional contact and/or security level,
 * with a read-only flag and audit fields; the Report navigation is kept out of JSON output.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace Bralario.Models {
  public class ReportShare : BasePracticeModelWithOrganisationId {
    [Index("IX_ReportShare_1", 2)]
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }

    [Index("IX_ReportShare_1", 1)]
    [Index("IX_ReportShare_2", 1)]
    public override long OrganisationId { get; set; }

    /// <summary>
    /// IX_ReportShare_2 orders by OrganisationId, ReportId, ContactId, SecurityLevelId, serving
    /// lookups of one report's shares inside an organisation.
    /// </summary>
    [Index("IX_ReportShare_2", 2)]
    public long ReportId { get; set; }

    [JsonIgnore]
    public virtual Report Report { get; set; }

    /// <summary>
    /// Nullable, like SecurityLevelId, so a share need not name a contact.
    /// </summary>
    [Index("IX_ReportShare_2", 3)]
    public long? ContactId { get; set; }

    [Index("IX_ReportShare_2", 4)]
    public long? SecurityLevelId { get; set; }

    public long? BaseSecurityLevelId { get; set; }
    public bool IsReadOnly { get; set; }

    [MaxLength(100)]
    public string CreatedBy { get; set; }

    public DateTime CreatedDate { get; set; }

    [MaxLength(100)]
    public string UpdatedBy { get; set; }

    public DateTime UpdatedDate { get; set; }
  }
}
