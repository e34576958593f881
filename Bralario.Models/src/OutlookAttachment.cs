/*
 * Identifies one email attachment by identifier and file name.
 */
namespace Bralario.Models
{
  public class OutlookAttachment
  {
    public string Id { get; set; }
    public string Name { get; set; }
  }
}
