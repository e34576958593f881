/*
 * Account in the Wiise namespace with id, number, display name, category, subcategory and a
 * Blocked flag.
 */
namespace Bralario.Data.QBO.Entities.Wiise {
  public class Account : EndpointModelBase {
    public string Id { get; set; }
    public string Number { get; set; }
    public string DisplayName { get; set; }
    public string Category { get; set; }
    public string SubCategory { get; set; }
    public bool Blocked { get; set; }
  }
}
