namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// Code and description pair for payment terms. It is a plain value type with no endpoint base.
    /// </summary>
    public class PaymentTermsType
    {
        /// <summary>
        /// The code for the payment terms.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The description for the payment terms.
        /// </summary>
        public string Description { get; set; }
    }
}
