/*
 * Card summary of a customer's first card source: customer id, last four digits and expiry.
 */
namespace Bralario.Data.StripeGateway.Entities
{
    public class CustomerResult
    {
        public string CustomerId { get; set; }
        public string Last4 { get; set; }
        public string ExpirationYear { get; set; }
        public string ExpirationMonth { get; set; }
    }
}
