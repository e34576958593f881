/*
 * Declares the data-access contract for subscription payments. It covers reading single payments
 * or paged and listed headers, creating, updating and deleting them, and recording the outcome of
 * a payment attempt. Most lookups are keyed by payment or subscription id rather than by
 * organisation. Payment state changes go through dedicated calls for paid, not paid, error and
 * successful draw-down, which take the ids they need rather than an edited entity.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ISubscriptionPaymentRepository
    {
        /// <summary>
        /// readOnly defaults to false; Get, by contrast, takes only an id.
        /// </summary>
        SubscriptionPayment GetById(long id, bool readOnly = false);
        List<SubscriptionPayment> GetPaymentsForChartMogul();
        IPagingList<SubscriptionPaymentHeader> GetAllSubscriptionPaymentsByCriteria(SubscriptionPaymentCriteria criteria);
        SubscriptionPaymentHeader GetSubscriptionPaymentById(long id);
        SubscriptionPayment Get(long id);
        SubscriptionPayment Create(SubscriptionPayment entity);
        void DeleteById(long id);
        /// <summary>
        /// Takes the id as a string, while DeleteById takes a long.
        /// </summary>
        void CreditById(string id);
        SubscriptionPayment Update(SubscriptionPayment subscriptionPayment);
        IPagingList<SubscriptionPayment> GetPaged(long organisationId, FilterCriteria criteria);
        IList<SubscriptionPaymentHeader> GetLastSubscriptionPaymentsByOrganisationId(long organisationId);
        IPagingList<SubscriptionPaymentHeader> GetPagedLastSubscriptionPaymentsByOrganisationId(long organisationId, FilterCriteria filterCriteria);
        /// <summary>
        /// Receives both the subscription id and the Subscription object, plus the external payment
        /// id as a string and a callback over the payment.
        /// </summary>
        void DrawDownPaymentSuccessul(long id, long subscriptionID, string paymentId, Subscription subscription, Action<SubscriptionPayment> onUpdate);
        void SetPaymentError(long id, long organisationId, string paymenterror);
        void MarkAsPaid(long id, long organisationId, bool paidWithCreditCard, Subscription subscription);
        void MarkAsNOTPaid(long id, long organisationId);
        string GetNextPaymentNumber();
        SubscriptionPayment GetAvailableCreditsBySubscriptionId(long subscriptionId, Subscription subscription);
        IList<SubscriptionPaymentHeader> GetSubscriptionPaymentsForExportByBillingCurrency(long billingCurrencyId);
        
        /// <summary>
        /// Takes a billing currency id together with payment ids given as strings.
        /// </summary>
        IList<SubscriptionPaymentHeader> GetSubscriptionPaymentsForExportByPaymentIds(long billingCurrencyId,List<string> paymentIds);
        
        IList<SubscriptionPaymentHeader> GetRecentSubscriptionPaymentsBySubscriptionId(long subscriptionId);

        /// <summary>
        /// Both credit-used reports take the same criteria type; one returns a page and the other a
        /// full list for Excel export.
        /// </summary>
        IPagingList<SubscriptionPaymentHeader> GetCreditUsedReport(SubscriptionPaymentCreditUsedCriteria criteria);
        IList<SubscriptionPaymentHeader> GetCreditUsedExcelReport(SubscriptionPaymentCreditUsedCriteria criteria);
        bool HasAnyRealPayments(long subscriptionId);
    }
}
