/*
 * Pairs an id with a name for a bill option.
 */
namespace Bralario.Models
{
  public class BillOption
  {
    public long Id { get; set; }
    public string Name { get; set; }
  }
}
