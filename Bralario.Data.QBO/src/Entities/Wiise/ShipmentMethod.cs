namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// Code and description pair for a shipment method. It is a plain value type with no endpoint
    /// base.
    /// </summary>
    public class ShipmentMethod
    {
        /// <summary>
        /// The code for the shipment method.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The description for the shipment method.
        /// </summary>
        public string Description { get; set; }
    }
}
