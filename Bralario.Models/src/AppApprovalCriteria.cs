/*
 * Bundles an organisation id, an app id and an approvals app type into one object.
 */
namespace Bralario.Models
{
  public class AppApprovalCriteria
  {
    public long OrganisationId { get; set; }
    public string AppId { get; set; }
    public Infrastructure.WellKnownConstants.AppApprovals.AppType AppType { get; set; }
  }
}
