/*
 * Describes one purchased add-on: its type, total and used licence counts, the staff ids using it,
 * and an optional percent discount or price override; every scalar value is nullable.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
  public class PurchasedAddonDetails
  {
    public long? Id { get; set; }
    public long? AddonTypeId { get; set; }
    public long? TotalAddonLicenses { get; set; }
    public long? UsedAddonLicenses { get; set; }
    public IList<long> StaffIds { get; set; }
    public decimal? PercentDiscount { get; set; }
    public decimal? PriceOverride { get; set; }
  }
}
