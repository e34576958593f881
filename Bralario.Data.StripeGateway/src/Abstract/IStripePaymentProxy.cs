/*
 * Declares the Stripe gateway operations: setting the API key, reading and saving customers,
 * setting up, processing and confirming payments, reading payment methods and charges, and listing
 * paid payouts with their charges. Results use the gateway's own entity types rather than Stripe
 * types.
 */
using Bralario.Data.StripeGateway.Entities;
using System;
using System.Collections.Generic;

namespace Bralario.Data.StripeGateway.Abstract
{
    public interface IStripePaymentProxy
    {
        void SetKey(string apiKey);
        List<Customer> AllCustomers();
        Customer GetCustomer(string id);
        Tuple<Customer, CustomerResult> UpdateCustomer(Customer customer);
        PaymentIntent SetupPayment();
        PaymentIntent ProcessPayment(string customerId, string invoiceNumber, string paymentMethodId, Payment payment, bool invoiceRun);
        PaymentIntent ConfirmPayment(string paymentIntentId, string paymentMethodId, Payment payment);
        PaymentMethodCard GetPaymentMethodById(string paymentMethodId);
        Payment GetChargeById(string id);
        List<Payout> GetPayouts(DateTime startDate);
    }
}
