using Bralario.Data.StripeGateway.Entities;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;
using Bralario.Data.Concrete;

namespace Bralario.Business.Admin.Abstract
{
    public interface ISubscriptionPaymentService
    {
        /// <summary>
        /// Calculates the subscription price based on staff value and the active price line tiers.
        /// </summary>
        /// <param name="productTypeId">Product type ID</param>
        /// <param name="staff">Total staff number</param>
        /// <param name="activePriceLine">Active price line</param>
        /// <returns>The price value</returns>
        decimal CalculateStafffPriceUsingTiers(long productTypeId, long staff, PriceLine activePriceLine);

        /// <summary>
        /// Returns a paginated list with subscription payment headers filtered by the provided criteria.
        /// Returns a paginated list.
        /// </summary>
        /// <param name="criteria">Filter Criteria</param>
        /// <returns>Subscription payment header paginated list</returns>
        IPagingList<SubscriptionPaymentHeader> GetAllSupscriptionPaymentsByCriteria(SubscriptionPaymentCriteria criteria);

        /// <summary>
        /// Returns a new subscription payment along with a list of invoice header models based on the subscription payment.
        /// </summary>
        /// <param name="subscriptionPaymentHeader"></param>
        /// <param name="subscriptionLength"></param>
        SubscriptionPayment Create(SubscriptionPaymentHeader subscriptionPaymentHeader, long subscriptionLength);

        /// <summary>
        /// Delete a subscription by its ID.
        /// </summary>
        /// <param name="id">Subscription Payment ID</param>
        void DeleteById(long id);

        /// <summary>
        /// Returns a subscription by its ID.
        /// </summary>
        /// <param name="id">Subscription Payment ID</param>
        /// <returns>Subscription Payment</returns>
        SubscriptionPaymentHeader GetSubscriptionPaymentById(long id);

       
        /// <summary>
        /// Returns a list with recently created subscription payments.
        /// </summary>
        /// <param name="subscriptionId">Subscription ID</param>
        /// <returns>List of invoices</returns>
        IList<SubscriptionPaymentHeader> GetRecentSubscriptionPaymentsBySubscriptionId(long subscriptionId);

        /// <summary>
        /// Has no parameters and returns nothing.
        /// </summary>
        void InvoiceRun();

        /// <summary>
        /// Marks an invoice as credited by its ID.
        /// </summary>
        /// <param name="id">Subscription Payment ID</param>
        void CreditById(long id);

        /// <summary>
        /// Mark an Invoice as paid by its ID.
        /// Furthermore it extends the subscription with a year or opens an new subscription based on isPaid value.
        /// </summary>
        /// <param name="id">Subscription Payment ID</param>
        void MarkInvoiceAsPaidById(long id, bool paidWithCreditCard, bool extendSubscription);
        /// <summary>
        /// Takes the whole header rather than an id.
        /// </summary>
        void MarkInvoiceAsNOTPaid(SubscriptionPaymentHeader model);
        void SendInvoicePaidEmail(long id);

        /// <summary>
        /// testingEmail defaults to null.
        /// </summary>
        void CreditCardFailedEmail(long id, string testingEmail = null);

        /// <summary>
        /// Setup a new payment intent request which will allow the generation of the client secret token.
        /// </summary>
        PaymentIntent SetupPayment();
        PaymentMethodCard GetPaymentMethodById(string paymentMethodId);

        /// <summary>
        /// Draw down the created invoice from the Stripe Payment Gateway module.
        /// </summary>
        /// <param name="id">Subscription Payment ID (Invoice ID)</param>
        /// <param name="paymentMethodId">The card the payment with be charged too</param>
        /// <param name="invoiceRune">Test or Real Payment</param>
        /// <param name="paymentIntentId">Optional paymentIntentId</param>
        /// <returns>Subscription Payment Header</returns>
        SubscriptionPaymentHeader DrawDownInvoice(long id, string cvn, bool invoiceRune = false, string VATNumber = null, string paymentMethodId = null, string paymentIntentId = null);
        /// <summary>
        /// Takes both the invoice id and the subscription.
        /// </summary>
        void MarkDowngradeInvoiceAsPaid(long id,Subscription subscription);

        /// <summary>
        /// Generates a new invoice that will be used for paying a subscription renewal.
        /// </summary>
        /// <param name="subscriptionId"></param>
        SubscriptionPaymentHeader CreateInvoiceHeaderForSubcriptionRenewal(long subscriptionId);

      /// <summary>
      /// Generates a new invoice that will be used for paying a subscription renewal.
      /// </summary>
      /// <param name="subscriptionId"></param>
      /// <param name="subscriptionDetails">Specifies new subscription settings eg. staff limit, extra storage.</param>
      /// <param name="IsSubscriptionPlanChange">If subscription is being changed to a new plan, affects already paid term.</param>
        SubscriptionPaymentHeader CreateInvoiceHeaderForSubcriptionPlanChange(long subscriptionId, SubscriptionDetails subscriptionDetails, bool IsSubscriptionPlanChange = false);

        /// <summary>
        /// Recalculates the invoice tax amount and taxable value. It also applies on invoice the pending credits.
        /// </summary>
        /// <param name="subscriptionPaymentHeader">Subscription Payment Header</param>
        /// <returns>Subscription Payment Header</returns>
        SubscriptionPaymentHeader ApplyTaxAndCreditsOnInvoice(SubscriptionPaymentHeader subscriptionPaymentHeader);

        /// <summary>
        /// Apply calculations on storage cost.
        /// </summary>
        /// <param name="paidStorage"></param>
        /// <param name="activePriceLine"></param>
        decimal GetStorageCost(long paidStorage, PriceLine activePriceLine);

        /// <summary>
        /// Calculated staff cost, free storage and storage cost
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="newSubscriptionPayment"></param>
        /// <param name="productID"></param>
        /// <param name="staff"></param>
        /// <param name="extraStorage"></param>
        /// <param name="staffPrice"></param>
        /// <param name="storagePrice"></param>
        /// <param name="freeStorage"></param>
        void CalculatePaymentForSubscriptionDetails(
            long subscriptionId,
            SubscriptionPaymentHeader newSubscriptionPayment,
            long productID,
            System.DateTime effectiveDate,
            long staff,
            long extraStorage,
            out decimal staffPrice,
            out decimal storagePrice,
            out long freeStorage);

        /// <summary>
        /// Records a payment error against the invoice id and the organisation.
        /// </summary>
        void SetPaymentError(long id, long organisationId, string error);
        SubscriptionPaymentViewModel GetInvoiceView(long id);

        /// <summary>
        /// Adds a required value on VAT field into a specific invoice by its ID.
        /// Tax is considered 0
        /// </summary>
        /// <param name="subscriptionId">Filter by subscription ID</param>
        /// <param name="subscriptionPaymentId">Subscription Payment ID</param>
        /// <param name="hasVATNumber">True is user has VAT number, False otherwise</param>
        /// <param name="readOnly">True if request is performed qgainst an invoice, False if against the pending invoice in subscription</param>
        /// <returns>Subscription payment Header</returns>
        SubscriptionPaymentHeader UpdateVATValueForInvoice(long subscriptionId, long subscriptionPaymentId, bool hasVATNumber, bool readOnly);
    }
}
