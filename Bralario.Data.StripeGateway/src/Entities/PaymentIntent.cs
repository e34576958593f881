/*
 * A payment with its status text and any client secret needed for authentication.
 */
namespace Bralario.Data.StripeGateway.Entities
{
    public class PaymentIntent
    {
        public Payment Payment { get; set; }
        public string Status { get; set; }
        public string ClientSecret { get; set; }
    }
}
