/*
 * Holds a usage counter for one organisation, identified by slug, controller name, controller
 * action and a date stamp kept as text; the constructor starts Count at zero.
 */
namespace Bralario.Models
{
  public class ApiOrganisationUsage : BasePracticeModelWithOrganisationId
  {
    public ApiOrganisationUsage()
    {
      Count = 0;
    }

    public string Id { get; set; }
    public override long OrganisationId { get; set; }
    public string Slug { get; set; }
    public string ControllerName { get; set; }
    public string ControllerAction { get; set; }
    public long Count { get; set; }
    public string DateStamp { get; set; }
  }
}
