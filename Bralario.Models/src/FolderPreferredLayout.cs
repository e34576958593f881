/*
 * Pairs a layout identifier with its display name.
 */
namespace Bralario.Models
{
  public class FolderPreferredLayout
  {
    public string Id { get; set; }
    public string Name { get; set; }
  }
}
