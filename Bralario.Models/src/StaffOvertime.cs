/*
 * Links a contact to an overtime option in an organisation. IsDefault is persisted, while
 * StandardValue and Selected live in memory only.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
  public class StaffOvertime : BasePracticeModelWithOrganisationId
  {
    /// <summary>
    /// The shared non-unique index orders organisation, then contact, then this id.
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Index("IX_StaffOvertime_1", IsUnique = false, Order = 3)]
    public long Id { get; set; }

    [Index("IX_StaffOvertime_1", IsUnique = false, Order = 1)]
    public override long OrganisationId { get; set; }

    [Index("IX_StaffOvertime_1", IsUnique = false, Order = 2)]
    public long ContactId { get; set; }
    public virtual Contact Contact { get; set; }

    public long OvertimeId { get; set; }
    public virtual Overtime Overtime { get; set; }

    public bool IsDefault { get; set; }

    [NotMapped]
    public decimal StandardValue { get; set; }

    [NotMapped]
    public bool Selected { get; set; }

    /// <summary>
    /// Read from the loaded Overtime, or empty text when it is not loaded.
    /// </summary>
    [NotMapped]
    public string Name { get { return this.Overtime != null ? this.Overtime.Name : ""; } }

    [MaxLength(100)]
    public string CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }

    [MaxLength(100)]
    public string UpdatedBy { get; set; }
    public DateTime UpdatedDate { get; set; }
  }
}
