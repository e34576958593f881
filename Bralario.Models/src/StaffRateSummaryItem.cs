/*
 * One staff row in a rate summary, with primary and active flags, target charge and actual cost.
 */
namespace Bralario.Models
{
    public class StaffRateSummaryItem
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsActive { get; set; }
        public decimal TargetCharge { get; set; }
        public decimal ActualCost { get; set; }
    }
}
