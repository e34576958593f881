using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A customer as the payment gateways (eWay, Stripe) store them: name, company, card details or
    /// token, and which gateway holds them.
    /// </summary>
    public class PaymentGatewayClient
    {
        public string CCExpiryMonth { get; set; }
        public string CCExpiryYear { get; set; }
        public string CCNameOnCard { get; set; }
        public string CCNumber { get; set; }
        public string CVN { get; set; }
        public string CompanyName { get; set; }
        public string Country { get; set; }
        public string Currency { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public bool IsEWay { get; set; }
        public bool IsStripe { get; set; }
        public string LastName { get; set; }
        public string PaymentGatewayId { get; set; }
        public string PaymentMethodId { get; set; }
        public string Salutation { get; set; }
        public string StripePublishableKey { get; set; }
        public string Token { get; set; }
    }
}
