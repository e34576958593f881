using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Abstract
{
    public interface ISubscriptionService
    {
        /// <summary>
        /// Returns a whole-day count as a long for the given subscription.
        /// </summary>
        long CalculateDaysLeftBeforeExpire(long subscriptionId);

        /// <summary>
        /// Takes a new staff count and the user's current date, so deactivation is judged against
        /// that local date and not server time.
        /// </summary>
        void DeactivateAdditionalStaff(long newStaffCount, Bralario.Models.Subscription subscription, DateTime userCurrentDate);

        void ChangeTrialProductLevel(long subscriptionId, long newTrialProductLevel);

        /// <summary>
        /// Owner lookup needs both the organisation and the subscription id.
        /// </summary>
        Staff GetOwner(long OrganisationId, long SubscriptionId);

        /// <summary>
        /// Returns whether the terms were accepted for this subscription and organisation pair.
        /// </summary>
        bool AcceptTAndCs(long subscriptionId, long organisationId);

        /// <summary>
        /// Returns whether the owner's email was changed for the given contact.
        /// </summary>
        bool ChangeOwnerEmail(long OrganisationId, long SubscriptionId, long ContactId, string Email);

        /// <summary>
        ///This update remove the need to update each element of the subscription but do not do a calculation.
        ///Use normally only to change the next product level since if you need there is a calc to be done
        /// </summary>
        /// <param name="subscription"></param>
        void UpdateSubscription(Bralario.Models.Subscription subscription);
        /// <summary>
        /// When you use this test you need to use the staff count from the Database because 
        /// the product level may be changed
        /// </summary>
        /// <param name="subscription"></param>
        void GetSubscriptioStorageDetails(Bralario.Models.Subscription subscription, out long purchasedStorage, out long freeStorage);

        /// <summary>
        /// Updates only the free storage figure on the details object that is passed in.
        /// </summary>
        void UpdateFreeStorageForDetails(SubscriptionDetails subscriptionDetails);


        Bralario.Models.Subscription GetById(long id);
        SubscriptionUsage GetUsageById(long subscriptionId);


        IList<SubscriptionPaymentHeader> FindAllBySubscriptionId(long id);
        IPagingList<SubscriptionPaymentHeader> GetPagedBySubscriptionId(long id, FilterCriteria criteria);

        /// <summary>
        /// Takes and returns a details object, so the caller should use the returned instance.
        /// </summary>
        SubscriptionDetails CalculatePlanMonthlyFee(SubscriptionDetails subscriptionDetails);

        SubscriptionDetails CalculateNextMonthFee(long subscriptionId);

        SubscriptionPaymentHeader PrepareInvoiceForRenewOrTrialToActive(long subscriptionId, SubscriptionDetails subscriptionDetails);

        /// <summary>
        /// This is usually when we need to calculate the next month payment
        /// For users not trialing so do not have savings etc ...
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        SubscriptionDetails GetDefaultUpgradeSubscription(long id);


        bool IsCurrentPlan(SubscriptionDetails subscriptionDetails);

        /// <summary>
        /// When evalUpgrade is true, upgrade options are also weighed in the calculation.
        /// </summary>
        SubscriptionDetails CalculateSubscriptionDetailsById(long subscriptionId, bool evalUpgrade);

        SubscriptionDetails GetSubscriptionDetailsBySlug(string slug);

        List<PaymentCardAudit> GetRecentPaymentCardHistory(long subscriptionId);

        /// <summary>
        /// Returns a long, which callers read as the id of the outcome of the payment decision.
        /// </summary>
        long PrepareInvoiceAndDecideOnPayment(long subscriptionId, SubscriptionDetails subscriptionDetails);


        long RenewSubscription(long subscriptionId, long organisationId);

        void ChangeToBusinessTrial(long subscriptionId);

        /// <summary>
        /// Counts remaining user seats for the subscription; the second id further narrows the
        /// count.
        /// </summary>
        int CalculateUsersLeft(long subscriptionId, long id);


        void ChangeToProfessionalTrial(long subscriptionId);
        /// <summary>
        /// Stores the retry count and last error text together so they stay consistent.
        /// </summary>
        void UpdatePaymentRetryCountError(long subscriptionId, long paymentRetryCount, string lastPaymentError);
    }
}
