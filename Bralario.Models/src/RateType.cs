namespace Bralario.Models
{
    /// <summary>
    /// One of the fixed kinds of rate (staff time, inspection, cash and travel expense, supplier,
    /// lump sum, ...), with how its charge is worked out and the unit it is entered in.
    /// </summary>
    public class RateType
    {
        public long Id { get; set; }
        public string Name { get; set; }

        // Rate type ids (Bralario.Infrastructure.RateTypes) under the names callers use.
        public const long Fee = (long)Infrastructure.WellKnownConstants.RateType.Fee;
        public const long Disbursement = (long)Infrastructure.WellKnownConstants.RateType.DisbursementOrUnitRate;
        public const long Quantity = Infrastructure.RateTypes.StandardQuantity;

        /// <summary>
        /// Charge-only rates carry a value and no separate cost.
        /// </summary>
        public bool IsChargeOnly { get; set; }

        /// <summary>
        /// Mark-up rates charge the entered cost plus a percentage.
        /// </summary>
        public bool IsMarkup { get; set; }

        /// <summary>
        /// The charge is the entered amount itself rather than units times the rate.
        /// </summary>
        public bool ChargeTotalByAmount { get; set; }

        public string UnitDisplay { get; set; }

        /// <summary>
        /// Id 1 is the staff hourly rate.
        /// </summary>
        public bool IsStaff
        {
            get { return Id == 1; }
        }
    }
}
