/*
 * Holds, for one staff member, whether an allocation will overallocate them and the peak
 * utilisation in percent and hours. All four values are fixed by the constructor and cannot change
 * later.
 */
namespace Bralario.Models
{
public class StaffUtilisationAfterAllocation
{
  public bool WillBecomeOverallocated { get; }

  public decimal maxUtilisationHours { get; }
  public decimal maxUtilisationPercent { get; }

  public long StaffId { get; }

  /// <summary>
  /// Percent comes before hours in the parameter list, so positional callers must keep that order.
  /// </summary>
  public StaffUtilisationAfterAllocation(long staffId, bool willBecomeOverallocated, decimal maxUtilisationPercent, decimal maxUtilisationHours)
  {
    StaffId = staffId;
    this.maxUtilisationPercent = maxUtilisationPercent;
    this.maxUtilisationHours = maxUtilisationHours;
    WillBecomeOverallocated = willBecomeOverallocated;
  }
}
}
