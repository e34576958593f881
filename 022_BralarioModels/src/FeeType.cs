namespace Bralario.Models
{
    /// <summary>
    /// Fee type option; the Is flags describe how the fee is billed, and Selected carries the
    /// choice in a selection list.
    /// </summary>
    public class FeeType
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
        public bool IsDefault { get; set; }
        public bool IsPercentOfContract { get; set; }
        public bool IsTimeAndRates { get; set; }
        public bool IsNonBilled { get; set; }
        public bool IsCapped { get; set; }
        public bool IsFixedFee { get; set; }
    }
}
