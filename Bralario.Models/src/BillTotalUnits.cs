/*
 * Holds a bill id with a total of its bill items' units.
 */
namespace Bralario.Models
{
  public class BillTotalUnits
  {
    public long BillId { get; set; }
    public decimal BillItemsTotalUnits { get; set; }
  }
}
