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

        // Fee type ids (the FeeTypes rows; WellKnownConstants.StageFeeType/FeeType hold the same
        // values): 10 percent of contract, 20 time and rates, 30 non billed, 40 capped, 50 fixed,
        // 60 budget only, 70 credit offset, 80 charged on the stage. Callers name them by role.

        /// <summary>Percent of contract: invoiced up to the agreed fee.</summary>
        public const long Budget = 10;
        /// <summary>Time and rates: invoiced from the selected WIP.</summary>
        public const long Percentage = 20;
        /// <summary>Non billed: the stage's time is written off.</summary>
        public const long NonBillable = 30;
        public const long NoFee = NonBillable;
        public const long Unprofitable = NonBillable;
        public const long WriteOff = NonBillable;
        /// <summary>Capped: invoiced from the WIP up to the cap.</summary>
        public const long NonChargeable = 40;
        /// <summary>Fixed fee: invoiced up to the agreed fee.</summary>
        public const long Agreed = 50;
        public const long FixedTotal = Agreed;
        /// <summary>Charged on the stage itself, outside the phase budget.</summary>
        public const long OnStage = 80;

        /// <summary>
        /// Fee type ids by kind of charge.
        /// </summary>
        public static class ID
        {
            /// <summary>A fixed fee, whatever the rates of the stage's time.</summary>
            public const long Fee = Agreed;
        }
    }
}
