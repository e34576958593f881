/*
 * Records one delivery method for a transmittal, tied to it through TransmittalId, with audit
 * fields per organisation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
  public class TransmittalDeliveryMethod : BasePracticeModelWithOrganisationId
  {
    public long Id { get; set; }
    public override long OrganisationId { get; set; }

    public long TransmittalId { get; set; }
    public virtual Transmittal Transmittal { get; set; }

    /// <summary>
    /// Limited to 20 characters, shorter than the 100 allowed for audit names.
    /// </summary>
    [MaxLength(20)]
    public string Method { get; set; }

    [MaxLength(100)]
    public string CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
    [MaxLength(100)]
    public string UpdatedBy { get; set; }
    public DateTime UpdatedDate { get; set; }
  }
}
