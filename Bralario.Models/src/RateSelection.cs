using System;

namespace Bralario.Models
{
    /// <summary>
    /// A rate offered for entry on a date: the rate and the variation of it that applies then,
    /// with that variation's value, cost and mark-up. TypeName is filled in by the caller from the
    /// rate types.
    /// </summary>
    public class RateSelection
    {
        public RateSelection()
        {
        }

        /// <summary>
        /// Takes the rate from the variation, which must have its Rate loaded.
        /// </summary>
        public RateSelection(RateVariation variation, DateTime date)
        {
            RateVariationId = variation.Id;
            RateId = variation.RateId;
            Rate = variation.Rate == null ? "" : variation.Rate.Name;
            TypeId = variation.Rate == null ? 0 : variation.Rate.TypeId;
            Value = variation.Value;
            Cost = variation.Cost;
            Markup = variation.Markup;
            Date = date;
        }

        public long RateId { get; set; }
        public long RateVariationId { get; set; }
        public string Rate { get; set; }
        public long TypeId { get; set; }
        public string TypeName { get; set; }
        public decimal Value { get; set; }
        public decimal Cost { get; set; }
        public decimal Markup { get; set; }

        /// <summary>
        /// The date the variation was chosen for.
        /// </summary>
        public DateTime Date { get; set; }

        public long RateTypeId
        {
            get { return TypeId; }
        }

        /// <summary>
        /// Rate type 7 is travel expense.
        /// </summary>
        public bool IsTravel
        {
            get { return TypeId == 7; }
        }
    }
}
