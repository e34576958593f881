/*
 * Holds one email address with its display name.
 */
namespace Bralario.Models
{
  public class OutlookAddressDetails
  {
    public string EmailAddress { get; set; }
    public string DisplayName { get; set; }
  }
}
