/*
 * Holds an organisation's subscription slug and owner email with separate flags for trial, free,
 * professional, business and enterprise, which this class does not keep exclusive.
 */
namespace Bralario.Models
{
  public class SubscriptionSummary : BasePracticeModelWithOrganisationId
  {
    public override long OrganisationId { get; set; }

    public string Slug { get; set; }
    public string OwnerEmail { get; set; }

    public bool IsTrial { get; set; }
    public bool IsFree { get; set; }
    public bool IsProfessional { get; set; }
    public bool IsBusiness { get; set; }
    public bool IsEnterprise { get; set; }
  }
}
