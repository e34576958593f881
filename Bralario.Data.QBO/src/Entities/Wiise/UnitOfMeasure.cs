namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// Unit of measure nested inside an Item. It is not an endpoint model, so it carries no
    /// validation state of its own.
    /// </summary>
    public class UnitOfMeasure
    {
        /// <summary>
        /// The code of the unit of measure.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The display name of the unit of measure.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The symbol of the unit of measure.
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// The unit conversion of the item unit of measure.
        /// </summary>
        public ItemUnitOfMeasureConversion UnitConversion { get; set; }
    }

    /// <summary>
    /// Conversion from an item's unit to another unit. A rate of 12 means one of this unit equals
    /// twelve of ToUnitOfMeasure.
    /// </summary>
    public class ItemUnitOfMeasureConversion
    {
        /// <summary>
        /// ToUnitOfMeasureId
        /// </summary>
        public string ToUnitOfMeasure { get; set; }

        /// <summary>
        /// The conversion rates for the item units of measure.
        /// </summary>
        public decimal FromToConversionRate { get; set; }
    }
   


}
