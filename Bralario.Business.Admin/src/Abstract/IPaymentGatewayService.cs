using Bralario.Models;
using Bralario.Data.eWay.Entities;
using PaymentGatewayClient = Bralario.Models.PaymentGatewayClient;
using Payment = Bralario.Data.eWay.Entities.Payment;

namespace Bralario.Business.Admin.Abstract
{
    /// <summary>
    /// The interface of service for handling credit card details stored in eWay platform.
    /// It handles:
    /// - credit card details
    /// - payments on stored credit cards
    /// </summary>
    public interface IPaymentGatewayService
    {
        /// <summary>
        /// Returns payment gateway client by the subscription ID.
        /// </summary>
        /// <param name="subscriptionId">Subscription ID</param>
        /// <returns>Payment Gateway Client</returns>
        PaymentGatewayClient GetClientBySubscriptionId(long subscriptionId);

        /// <summary>
        /// Updates payment gateway details of the eWay Client.
        /// Throws an exception if any issues while updating.
        /// </summary>
        /// <param name="subscriptionId">Subscription ID</param>
        /// <param name="paymentGatewayClient">Payment Gateway Client</param>
        /// <returns>Payment Gateway Client</returns>
        PaymentGatewayClient UpdateClientDetails(long subscriptionId, PaymentGatewayClient paymentGatewayClient);

        /// <summary>
        /// Process credit card payment.
        /// </summary>
        /// <param name="paymentGatewayClient">Payment Gateway Client</param>
        /// <param name="payment">Payment</param>
        /// <returns>Payment</returns>
        Payment ProcessPayment(PaymentGatewayClient paymentGatewayClient, Payment payment);

        /// <summary>
        /// Processes payment using the CVV validation against the stored client.
        /// </summary>
        /// <param name="paymentGatewayClient">By default it returns payment gateway client account</param>
        /// <param name="payment">Payment to be processed</param>
        /// <param name="ccv">CCV by the client payment gateway. This verifies the client is making a transaction.</param>
        Payment ProcessPaymentWithCCV(PaymentGatewayClient paymentGatewayClient, Payment payment, string ccv);
    }
}
