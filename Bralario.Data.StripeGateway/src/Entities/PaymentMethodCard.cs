/*
 * Holds a card's expiry month, expiry year and last four digits as strings.
 */
namespace Bralario.Data.StripeGateway.Entities
{
    public class PaymentMethodCard
    {
        public string CCExpiryMonth { get; set; }
        public string CCExpiryYear { get; set; }
        public string Last4 { get; set; }
    }
}
