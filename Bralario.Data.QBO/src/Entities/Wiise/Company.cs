/*
 * Company in the Wiise namespace with id, system version, names and a business profile id.
 */
namespace Bralario.Data.QBO.Entities.Wiise {
  public class Company : EndpointModelBase {
    public string Id { get; set; }
    public string SystemVersion { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string BusinessProfileId { get; set; }
  }

}
